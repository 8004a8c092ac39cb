/*
 * Toggles a recording session with F3. Starting a session opens a timestamped .qvid file in the
 * working directory and writes a header of width, height and 30 as 32-bit integers; stopping it
 * closes the writer and stream. ProcessFrame hands control to EncodeFrame only while recording
 * with an open stream. Both the color and byte buffers hold one entry per screen pixel.
 */
using Ice;
using System;
using System.IO;
using UnityEngine;

namespace Ice
{
    public class RecordingManager
    {
        public bool IsRecording;
        bool initialized;

        Color[] frameData;

        Stream stream;
        BinaryWriter streamWriter;
        byte[] buffer;

        public RecordingManager()
        {
        }

        void Initialize()
        {
            frameData = new Color[IceCore.Resolution.Width * IceCore.Resolution.Height];

            initialized = true;
        }

        void InitializeRecording()
        {
            // The color buffer is allocated on the first recording and reused after that.
            if (!initialized)
                Initialize();

            // The timestamp has one-second resolution, so two recordings started within the same
            // second share a name, and FileMode.Create overwrites the first.
            string fileName = "video_" + (DateTime.Now).ToString("yyyy-MM-dd_HH-mm-ss") + ".qvid";

            stream = new FileStream(fileName, FileMode.Create);
            streamWriter = new BinaryWriter(stream);
            buffer = new byte[IceCore.Resolution.Width * IceCore.Resolution.Height];

            streamWriter.Write(IceCore.Resolution.Width);
            streamWriter.Write(IceCore.Resolution.Height);
            streamWriter.Write(30);
        }

        void EndRecording()
        {
            // BinaryWriter.Close also closes the underlying stream, so the second Close has
            // nothing left to do.
            streamWriter.Close();
            stream.Close();
        }

        public void ProcessFrame()
        {
            if (!IsRecording)
                return;

            // stream stays set after EndRecording, so this guard only matters before the first
            // recording.
            if (stream == null)
                return;

            EncodeFrame();
        }

        public void Update(float dt)
        {
            if (Input.GetKeyUp(KeyCode.F3))
            {
                ToggleRecording();
            }
        }

        void ToggleRecording()
        {
            if (IsRecording)
            {
                EndRecording();
                IsRecording = false;
            }
            else
            {
                InitializeRecording();
                IsRecording = true;
            }

            string title = "ICE";
            if (IsRecording)
                title += " - Recording";
        }

        bool CompareParts(byte a, byte b)
        {
            // True only when the two bytes are equal.
            return Math.Abs(a - b) <= 0;
        }

        bool CompareColors(Color32 a, Color32 b)
        {
            // Alpha is not compared.
            return CompareParts(a.r, b.r) && CompareParts(a.g, b.g) && CompareParts(a.b, b.b);
        }

        void EncodeFrame()
        {
        }
    }
}
