/*
 * Picks the ITemplatesService for a template Type, which resolves to this namespace's enum, not
 * System.Type.
 */
using System;

namespace MIVORIO.BIZ.TemplateEngine
{
    public interface ITemplateServiceProvider
    {
        ITemplatesService Get(Type type);
    }
}
