namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        /// <summary>
        /// Destroys the object at once, not at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Object.DestroyImmediate(obj);
        }
    }
}
