/*
 * Tests the shared ObservableThemedSource instance as the COLORTHEME variable changes. At value 0
 * a resource address maps to itself. Setting 1 raises PropertyChanged for Images, then Colors, and
 * maps resource addresses to light variants, while file addresses stay as they are. The finally
 * block removes the handler and restores 0, because the instance and the variable outlive this
 * test.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Xunit;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Autodesk.AutoCADM.Windows.Tests
{
    /// <summary>
    /// The theme job: themed image addresses and notifications follow the COLORTHEME variable.
    /// </summary>
    public class ThemeTests
    {
        private const string EdgeImage = "res:///acadm.dll/$10/$RC_EDGE_16/22";

        [Fact]
        public void TheLightThemeGivesTheLightResourceAddressAndEachChangeIsAnnounced()
        {
            // Starting from 0 makes the later switch to 1 a real change that raises notifications.
            AcadApp.SetSystemVariable("COLORTHEME", (short)0);
            ObservableThemedSource source = ObservableThemedSource.Instance;
            List<string> raised = new List<string>();
            PropertyChangedEventHandler handler = (sender, e) => raised.Add(e.PropertyName);
            source.PropertyChanged += handler;
            try
            {
                Assert.Equal(EdgeImage, source.Uris[EdgeImage].OriginalString);

                AcadApp.SetSystemVariable("COLORTHEME", (short)1);

                // Assert.Equal compares the sequence in order, so Images must come before Colors.
                Assert.Equal(new[] { "Images", "Colors" }, raised);
                Assert.Equal("res:///acadm_light.dll/$10/$RC_EDGE_16/22", source.Uris[EdgeImage].OriginalString);
                // A file in a folder of the resource host: the file gets the suffix.
                Assert.Equal("res://MyResources/Images/MyImage_light.png", source.Uris["res://MyResources/Images/MyImage.png"].OriginalString);
                // A file address gets no suffix.
                Assert.Equal("file:///c:/images/edge.png", source.Uris["file:///c:/images/edge.png"].OriginalString);
            }
            finally
            {
                source.PropertyChanged -= handler;
                AcadApp.SetSystemVariable("COLORTHEME", (short)0);
            }
        }
    }
}
