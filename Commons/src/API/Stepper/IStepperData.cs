namespace Commons.API.Stepper
{
    /// <summary>
    /// The model that a wizard's pages share.
    /// </summary>
    public interface IStepperData
    {
    }
}
