using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
using Utils;

/// <summary>
/// HTTP downloads on a worker thread. The body is saved there; the texture is made and the
/// callback run on the engine's thread, from Update.
/// </summary>
public class PellaViaGame_AsyncHttpUpDown : Singleton<PellaViaGame_AsyncHttpUpDown>
{
    private static readonly HttpClient s_client = new HttpClient();
    private readonly ConcurrentQueue<Action> _finished = new ConcurrentQueue<Action>();

    /// <summary>
    /// Fetches url, saves the body at savePath and calls back (0, texture). On failure the
    /// texture is null and the code is the HTTP status, or -1 when there was no answer or the
    /// body is no image.
    /// </summary>
    public void DownloadTexture(string url, string savePath, Action<int, Texture2D> callback)
    {
        Task.Run(async () =>
        {
            int code = -1;
            byte[] data = null;
            try
            {
                using (HttpResponseMessage response = await s_client.GetAsync(url))
                {
                    code = response.IsSuccessStatusCode ? 0 : (int)response.StatusCode;
                    if (code == 0)
                    {
                        data = await response.Content.ReadAsByteArrayAsync();
                        Directory.CreateDirectory(Path.GetDirectoryName(savePath));
                        File.WriteAllBytes(savePath, data);
                    }
                }
            }
            catch (Exception e)
            {
                code = -1;
                data = null;
                _finished.Enqueue(() => LogSys.LogWarning("Download failed: " + url + ": " + e.Message));
            }
            _finished.Enqueue(() =>
            {
                Texture2D tex = null;
                if (data != null)
                {
                    tex = new Texture2D(2, 2);
                    if (!tex.LoadImage(data))
                    {
                        code = -1;
                        tex = null;
                    }
                }
                callback(code, tex);
            });
        });
    }

    private void Update()
    {
        Action finished;
        while (_finished.TryDequeue(out finished))
        {
            finished();
        }
    }
}
