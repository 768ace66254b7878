// Stand-in for Unity's Camera, Screen and Application.CaptureScreenshot: the renderer is not rebuilt, so a
// camera renders as its background colour into its target texture, and the screen reads black.
using System.IO;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>Unity's default background colour of a new camera.</summary>
        public Color backgroundColor = new Color(49 / 255f, 77 / 255f, 121 / 255f, 5 / 255f);

        public RenderTexture targetTexture { get; set; }

        /// <summary>The first enabled camera in the scene, or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera cam in FindObjectsOfType<Camera>())
                {
                    if (cam.enabled)
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        /// <summary>Fills the target texture with the background colour; without one it draws to the screen,
        /// which stays black.</summary>
        public void Render()
        {
            if (targetTexture != null)
            {
                Color32 c = Texture.ToColor32(backgroundColor);
                for (int i = 0; i < targetTexture.pixels.Length; i++)
                {
                    targetTexture.pixels[i] = c;
                }
            }
        }
    }

    public static class Screen
    {
        /// <summary>Settable here (the stand-in's screen size); 1280x720 by default.</summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public static partial class Application
    {
        /// <summary>Writes the screen (black) as a PNG of Screen's size; a relative name goes under
        /// persistentDataPath, as on a phone.</summary>
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.Combine(persistentDataPath, filename);
            // A new texture is all zeros: black, the screen as this stand-in renders it.
            var shot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllBytes(path, shot.EncodeToPNG());
        }
    }
}
