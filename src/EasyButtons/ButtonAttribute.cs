using System;

namespace EasyButtons
{
    /// <summary>
    /// Put this attribute on a MonoBehaviour or ScriptableObject method to be able to call it from the inspector
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public sealed class ButtonAttribute : Attribute
    {
        private string name;
        private ButtonMode mode;

        /// <summary>
        /// Without arguments, Name stays null and Mode keeps ButtonMode's default value.
        /// </summary>
        public ButtonAttribute() { }

        public ButtonAttribute(string name)
        {
            this.name = name;
        }

        public ButtonAttribute(string name, ButtonMode mode)
        {
            this.name = name;
            this.mode = mode;
        }

        /// <summary>
        /// This only sets the mode. Name stays null, just as in the parameterless constructor.
        /// </summary>
        public ButtonAttribute(ButtonMode mode)
        {
            this.mode = mode;
        }

        // Accessors = = = = = = =
        public string Name { get { return name; } }
        public ButtonMode Mode { get { return mode; } }
    }
}
