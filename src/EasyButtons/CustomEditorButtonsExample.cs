using UnityEngine;

namespace EasyButtons
{
    /// <summary>
    /// SayHello is private. The Button attribute alone marks it for an inspector button.
    /// </summary>
    public class CustomEditorButtonsExample : MonoBehaviour
    {
        /// <summary>
        /// Demonstrates using button attribute on any instance method
        /// </summary>
        [Button("Custom Editor Example")]
        private void SayHello()
        {
            Debug.Log("Hello from custom editor");
        }
    }
}
