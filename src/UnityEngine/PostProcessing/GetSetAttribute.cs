namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// A property attribute used to tell the Post-Processing Stack editor that a given field
    /// should use a special property instead of the given field.
    /// </summary>
    sealed public class GetSetAttribute : PropertyAttribute
    {
        /// <summary>
        /// The name of the property the GetSetAttribute should consider.
        /// </summary>
        public readonly string name;

        /// <summary>
        /// Tells the editor wether or not it should consider that the associated property is in a
        /// "dirty" state thus needing a special refresh.
        /// </summary>
        public bool dirty;

        /// <summary>
        /// Creates a new GetSetAttribute instance.
        /// </summary>
        /// <param name="name">The name of the property the GetSetAttribute should consider.</param>
        public GetSetAttribute(string name)
        {
            // Only name is set here. dirty is a public field, so it can be given as a named
            // argument, as in GetSet("x", dirty = true).
            this.name = name;
        }
    }
}
