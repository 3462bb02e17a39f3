/*
 * Version as a double together with its creation date, unlike the integer IVersion in ISO20022.
 */
using System;

namespace MIVORIO.BIZ.Model
{
    public interface IVersion
    {
        double Version { get; }
        DateTime CreationDate { get; }
    }
}
