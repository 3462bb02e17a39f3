using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CommonsUI.Tests
{
    internal static class Find
    {
        /// <summary>The control of that name on the form or control (designer fields are private).</summary>
        public static T Named<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();
    }
}
