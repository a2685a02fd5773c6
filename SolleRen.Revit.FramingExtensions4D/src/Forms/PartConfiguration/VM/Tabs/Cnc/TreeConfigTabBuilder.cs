/*
 * Generic fluent builder for tabs derived from MouseMoveChangeImageTabBase. Each setter stores a
 * value and returns the builder. Build creates a T, copies every stored value onto it, and calls
 * SetDefaultImages only after the image path and name are in place. The image path and name
 * default to the CNC tab folder and CNC_Mark_Tab.
 */
using System;
using SolleRen.CommonControls.UI.TreeConfiguration.Classes;

namespace SolleRen.Revit.FramingExtensions4D.Forms.PartConfiguration.VM.Tabs.Cnc
{
    public class TreeConfigTabBuilder<T> where T : MouseMoveChangeImageTabBase
    {
        private string _tagName;
        private string _displayName;
        private string _baseImagePath = "pack://application:,,,/SolleRen.Revit.FramingExtensions4D;component\\Forms\\PartConfiguration\\Resources\\Images\\Tabs\\CNC\\";
        private string _baseImageName = "CNC_Mark_Tab";
        private bool _tabOutterImageVisible;
        private string _groupBoxDisplayName;
        private object _dataContext;

        public TreeConfigTabBuilder<T> SetTagName(string tagName)
        {
            _tagName = tagName;
            return this;
        }

        public TreeConfigTabBuilder<T> SetDisplayName(string displayName)
        {
            _displayName = displayName;
            return this;
        }

        public TreeConfigTabBuilder<T> SetBaseImagePath(string baseImagePath)
        {
            _baseImagePath = baseImagePath;
            return this;
        }

        public TreeConfigTabBuilder<T> SetBaseImageName(string baseImageName)
        {
            _baseImageName = baseImageName;
            return this;
        }

        public TreeConfigTabBuilder<T> SetTabOutterImageVisible(bool tabOutterImageVisible)
        {
            _tabOutterImageVisible = tabOutterImageVisible;
            return this;
        }

        public TreeConfigTabBuilder<T> SetGroupBoxDisplayName(string groupBoxDisplayName)
        {
            _groupBoxDisplayName = groupBoxDisplayName;
            return this;
        }

        public TreeConfigTabBuilder<T> SetDataContext(object dataContext)
        {
            _dataContext = dataContext;
            return this;
        }

        public T Build()
        {
            // Activator.CreateInstance<T> needs a public parameterless constructor, and T has no
            // new() constraint, so a type without one fails here at run time rather than at
            // compile time. The lines below overwrite whatever the T constructor set, including
            // with null for a tag, caption or group box name that was never set on the builder.
            T result = Activator.CreateInstance<T>();
            result.TAG = _tagName;
            result.DisplayName = _displayName;
            result.BaseImagePath = _baseImagePath;
            result.BaseImageName = _baseImageName;
            result.TabOutterImageVisible = _tabOutterImageVisible;
            result.GroupBoxDisplayName = _groupBoxDisplayName;
            result.SetDefaultImages();
            // Data is replaced only when a data context was given, so a null context keeps
            // whatever the T constructor stored there.
            if (_dataContext != null)
            {
                result.Data = _dataContext;
            }
            return result;
        }
    }
}
