namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// An attribute used to tell the Post-Processing Stack editor to group this item alongside other
    /// fiels in the same object tagged with <see cref="TrackballAttribute"/>.
    /// </summary>
    sealed public class TrackballGroupAttribute : PropertyAttribute { }
}
