using System;
using System.Reflection;
using System.Reflection.Emit;
using Telvanor.GUI.Common.Dialogs;
using Xunit;

namespace Telvanor.Tests.Config
{
    public class AboutBoxTests
    {
        [Fact]
        public void TheAboutBoxListsTheLibrariesWhileADynamicAssemblyIsLoaded()
        {
            // A dynamic assembly has no file behind it; the about box must still list the loaded
            // libraries while one is loaded.
            AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("TelvanorDynamic"), AssemblyBuilderAccess.Run);
            using (var about = new AboutBox())
            {
                Assert.NotNull(about.AssemblyVersions);
            }
        }
    }
}
