/*
 * Four conditions an assertion can test: true, false, null and not null.
 */
namespace MIVORIO.BIZ.Properties
{
	public enum AssertionConditionType
	{
		IS_TRUE,
		IS_FALSE,
		IS_NULL,
		IS_NOT_NULL,
	}
}
