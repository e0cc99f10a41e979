// Stand-in for Unity's WWW, for the file:// reads the game makes: the file is read when the
// request is made, so it is done at once; a missing file gives an error.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW
    {
        private readonly byte[] m_Bytes;

        public WWW(string url)
        {
            try
            {
                m_Bytes = File.ReadAllBytes(new Uri(url).LocalPath);
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public bool isDone
        {
            get { return true; }
        }

        public string error { get; private set; }

        /// <summary>A new texture from the bytes read, as Unity makes one on each call.</summary>
        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(m_Bytes);
                return tex;
            }
        }
    }
}
