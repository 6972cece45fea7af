namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// An attribute used to specify a minimum value for a float field.
    /// </summary>
    sealed public class MinAttribute : PropertyAttribute
    {
        /// <summary>
        /// The minimum value for a field.
        /// </summary>
        public readonly float min;

        /// <summary>
        /// Creates a new MinAttribute instance.
        /// </summary>
        /// <param name="min">The minimum value for a field.</param>
        public MinAttribute(float min)
        {
            // This class only stores the bound. Nothing here clamps the field.
            this.min = min;
        }
    }
}
