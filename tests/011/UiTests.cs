/*
 * Tests two file-name UITypeEditors and ErrorCompensationTablePropertiesControl. Edit calls an
 * editor's EditValue for a Station's Testplan property. While the editor's file dialog is modal, a
 * WinForms timer on the same thread finds the dialog by its editable file-name combo box, types a
 * name and presses accept. MarvinInfo.OfflineFileDefaultPath points at a temp root holding
 * Station.ofl and Testplan/Station.tp, so each editor should open its own folder and return a full
 * path. The control test binds a Station and checks both directions of the binding.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Nokia.Marvin.Utilities;
using Nokia.Marvin.Utilities.UI;
using Xunit;

namespace Tests.Marvin
{
    public class UiTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "m011-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public UiTests()
        {
            Directory.CreateDirectory(Path.Combine(this.root, "Testplan"));
            File.WriteAllText(Path.Combine(this.root, "Station.ofl"), "<Ofl />");
            File.WriteAllText(Path.Combine(this.root, "Testplan", "Station.tp"), "tp");
            // OfflineFileDefaultPath is static, so this setting is shared by every test running in
            // the process.
            MarvinInfo.OfflineFileDefaultPath = this.root;
        }

        public void Dispose()
        {
            Directory.Delete(this.root, true);
        }

        /// <summary>Edits a property with the editor; a timer types the file name into the file dialog and presses its accept button.</summary>
        private static object Edit(UITypeEditor editor, string typed, List<string> titles)
        {
            var item = new Station();
            // Context supplies only the instance and the property descriptor, and GetService
            // always returns null.
            var context = new Context { Instance = item, PropertyDescriptor = TypeDescriptor.GetProperties(item)["Testplan"] };
            using (var timer = new Timer { Interval = 100 })
            {
                DateTime end = DateTime.Now.AddSeconds(10);
                timer.Tick += (sender, e) =>
                {
                    foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => !f.InvokeRequired).ToList())
                    {
                        // The exact-type check skips derived combo boxes, and the editable
                        // drop-down style picks the dialog's file-name field.
                        var fileName = Controls(open).OfType<ComboBox>().FirstOrDefault(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown);
                        // titles.Count == 0 makes the first matching dialog the only one filled
                        // in; its title is kept for the assertion.
                        if (fileName != null && open.AcceptButton != null && titles.Count == 0)
                        {
                            titles.Add(open.Text);
                            fileName.Text = typed;
                            // The accept button is clicked through BeginInvoke, so the click runs
                            // after this Tick handler has returned.
                            open.BeginInvoke((Action)open.AcceptButton.PerformClick);
                        }
                        else if (DateTime.Now > end)
                        {
                            // After 10 s any remaining window is closed, so EditValue returns
                            // instead of hanging.
                            open.Close();
                        }
                    }
                };
                timer.Start();
                // "old" is passed as the current value; the test asserts on the value the editor
                // returns.
                return editor.EditValue(context, context, "old");
            }
        }

        private static IEnumerable<Control> Controls(Control parent)
        {
            // Flattens the control tree depth-first, each parent before its children.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Controls(c)));
        }

        [Fact]
        public void FileNameEditorsOpenTheirFolderAndReturnTheChosenFile()
        {
            var titles = new List<string>();

            Assert.Equal(Path.Combine(this.root, "Station.ofl"), Edit(new OflFileNameEditor(), "Station.ofl", titles));
            // titles is replaced before the second edit, so only the test plan dialog's title is
            // left to check.
            Assert.Equal(Path.Combine(this.root, "Testplan", "Station.tp"), Edit(new TestplanFileNameEditor(), "Station.tp", titles = new List<string>()));
            // The expected title ends with the DisplayName of the Testplan property.
            Assert.Equal(new[] { "Select Test plan" }, titles);
        }

        [Fact]
        public void PropertiesControlShowsAndWritesBackTheBoundObject()
        {
            var item = new Station { ModuleCode = "ADM:40 Bldg:300", AdapterId = "COM1" };
            int changes = 0;
            using (var control = new ErrorCompensationTablePropertiesControl())
            {
                control.ValueChanged += (sender, e) => changes++;
                // With no bound object the control starts disabled.
                Assert.False(control.Enabled);

                control.DataObject = item;
                Assert.True(control.Enabled);
                Assert.Equal("ADM:40 Bldg:300", control.ModuleCode);
                Assert.Equal("COM1", control.AdapterId);

                // The count is reset after binding, so only the two edits below are counted.
                changes = 0;
                control.Controls.Find("tbAdapterId", false)[0].Text = "COM3";
                control.ModuleCode = "ADM:41";
                Assert.Equal("COM3", item.AdapterId);
                Assert.Equal("ADM:41", item.ModuleCode);
                // Typing into tbAdapterId and setting ModuleCode each write through to item and
                // raise ValueChanged once, which gives 2.
                Assert.Equal(2, changes);

                control.DataObject = null;
                Assert.False(control.Enabled);
                // Unbinding clears the displayed values but leaves the previously bound object
                // unchanged.
                Assert.Equal(string.Empty, control.AdapterId);
                Assert.Equal("COM3", item.AdapterId);
            }
        }

        public class Station
        {
            public string ModuleCode { get; set; }

            public string AdapterId { get; set; }

            /// <summary>
            /// Edit looks the property up by its name Testplan, not by this display name.
            /// </summary>
            [DisplayName("Test plan")]
            public string Testplan { get; set; }
        }

        private class Context : ITypeDescriptorContext
        {
            public IContainer Container => null;

            public object Instance { get; set; }

            public PropertyDescriptor PropertyDescriptor { get; set; }

            public object GetService(Type serviceType) => null;

            public void OnComponentChanged()
            {
            }

            public bool OnComponentChanging() => true;
        }
    }
}
