namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// An attribute used to tell the Post-Processing Stack editor to use a trackball control in the
    /// inspector. This only works on a <see cref="Vector4"/> field.
    /// </summary>
    sealed public class TrackballAttribute : PropertyAttribute
    {
        /// <summary>
        /// The related trackball control method in the editor.
        /// </summary>
        public readonly string method;

        /// <summary>
        /// Creates a new TrackballAttribute instance.
        /// </summary>
        /// <param name="method">The trackball control method.</param>
        public TrackballAttribute(string method)
        {
            // This only stores the name. Nothing here checks that it names a real method or that
            // the field is a Vector4.
            this.method = method;
        }
    }
}
