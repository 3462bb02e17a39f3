/*
 * Declares an empty model class whose only member is a parameterless constructor.
 */
namespace MIVORIO.BIZ.Model
{
    public class HilfstabelleModel
    {
        public HilfstabelleModel()
        {
        }
    }
}
