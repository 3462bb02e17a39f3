/*
 * Kind of a pension fund (BVG) change of an employment (BvgChangeItem.Type); its number is stored with the change.
 * No numbers are given in the code: numbered in the order the code names the members.
 */
namespace Commons
{
    public enum BVGChangeType
    {
        Entry = 0,
        Leave = 1,
        Mutation = 2,
        ChangeOfPensum = 3,
        Adress = 4,
        Withdrawal = 5,
        Salary = 6,
        AustrittAnstellung = 7,
        Modified = 8,
        New = 9,
        Deleted = 10
    }
}
