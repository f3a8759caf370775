/*
 * Links to a remote-control server over TCP and shows a QR code for joining a room. Enabling
 * starts a background thread that makes up to five tries to connect, sends a createRoom request
 * and reads ASCII messages. ParseMessage turns those messages into a room id or left and right
 * values and raises flags. Update, on the main thread, acts on those flags: a new room id
 * regenerates the QR texture, and new data goes to SetAxis, which only logs it. After one second
 * of play, Update also calls SendMessage once, and that call does nothing if no client exists yet.
 */
using System;
using System.Threading;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using ZXing;
using ZXing.QrCode;
using ZXing.Common;
using UnityEngine.UI;

public class NetworkedControl : MonoBehaviour
{
    string roomID = "";
    public int PORT = 41840;
    public string HOST = "jalmetec.de";
    public RawImage image;
    public Texture2D qrTexture;
    private TcpClient socketConnection;
    Thread clientReceiveThread;
    /// <summary>
    /// Set by the network thread and cleared by generateQR on the main thread, since Unity textures
    /// may only be created on the main thread.
    /// </summary>
    bool renewQR;
    bool connecting;
    private class Data
    {
        public float Left;
        public float Right;
    }
    Data currentData;
    /// <summary>
    /// The network thread sets this when it replaces currentData, and SetData clears it during
    /// Update.
    /// </summary>
    bool dataDirty;
    void Start()
    {

    }
    private void OnEnable()
    {
        Connect();
    }
    private void OnDisable()
    {
        Disconnect();
    }
    private void Disconnect()
    {
        clientReceiveThread.Abort();
    }
    void Update()
    {
        // Fires once: connecting is set on the first frame after one second of play time.
        if (Time.time > 1 & !connecting)
        {
            connecting = true;
            SendMessage();
        }
        if (renewQR)
        {
            image.texture = generateQR("jalmetec.de/remote-control/remote?roomId=" + roomID);
        }
        if (dataDirty)
        {
            SetData();
        }
    }
    static Color32[] Encode(string textForEncoding, int width, int height)
    {
        var writer = new BarcodeWriter
        {
            Format = BarcodeFormat.QR_CODE,
            Options = new QrCodeEncodingOptions
            {
                Height = height,
                Width = width
            }
        };
        return writer.Write(textForEncoding);
    }
    public Texture2D generateQR(string text)
    {
        Debug.Log("Generate QR payload " + text);
        // The texture is 256 × 256, so Encode is asked for the same size and SetPixels32 gets a
        // matching pixel count.
        Texture2D encoded = new Texture2D(256, 256);
        var color32 = Encode(text, encoded.width, encoded.height);
        encoded.SetPixels32(color32);
        encoded.Apply();
        renewQR = false;
        return encoded;
    }
    private void Connect()
    {
        Debug.Log("Connecting");
        try
        {
            clientReceiveThread = new Thread(new ThreadStart(ListenForData));
            clientReceiveThread.IsBackground = true;
            clientReceiveThread.Start();
        }
        catch (Exception e)
        {
            Debug.Log("On client connect exception " + e);
        }
    }


    void SetData()
    {
        SetAxis("Left", currentData.Left);
        SetAxis("Right", currentData.Right);
        dataDirty = false;

    }
    void SetAxis(string name, float value)
    {
        Debug.Log(string.Format("SetAxis {0} : {1}", name, value));

    }

    private void ListenForData()
    {
        // A SocketException from connecting or reading is logged and the loop moves on to the next
        // try; after five tries the thread ends.
        int tries = 5;
        for (int i = 0; i < tries; i++)
        {
            Debug.Log(String.Format("connection try {0}", i));
            try
            {
                Debug.Log("Trying to create connection");
                socketConnection = new TcpClient(HOST, PORT);
                Debug.Log("Created connection");

                Byte[] bytes = new Byte[1024];
                SendMessage();
                // After a connection, the stream is read until the server closes it; Read returns
                // 0 at that point, disposing the stream closes the socket, and the next try
                // connects again.
                while (socketConnection.Connected)
                {
                    Debug.Log("Trying to get stream for reading");
                    // Get a stream object for reading
                    using (NetworkStream stream = socketConnection.GetStream())
                    {
                        Debug.Log("Got stream for reading");

                        int length;
                        // Read incomming stream into byte arrary. 
                        while ((length = stream.Read(bytes, 0, bytes.Length)) != 0)
                        {
                            // Only the bytes from this read are copied, so leftovers from an
                            // earlier, longer read in the buffer are not decoded.
                            var incommingData = new byte[length];
                            Array.Copy(bytes, 0, incommingData, 0, length);
                            // Convert byte array to string message. 					
                            string serverMessage = Encoding.ASCII.GetString(incommingData);
                            Debug.Log("server message received as: " + serverMessage);
                            ParseMessage(serverMessage);
                        }
                    }
                }
            }
            catch (SocketException e)
            {
                Debug.Log("Socket exception: " + e);
            }
        }
    }

    private void ParseMessage(string message)
    {
        if (message.StartsWith("roomId"))
        {
            // Removes the prefix wherever it appears, so "roomId:abc" sets roomID to "abc".
            roomID = message.Replace("roomId:", "");
            renewQR = true;
        }
        else if (message.StartsWith("data:"))
        {
            // Splitting on the prefix and taking the last piece keeps only the JSON that follows
            // the final "data:".
            string[] split = message.Split(new string[] { "data:" }, StringSplitOptions.None);
            if (split.Length == 0)
            {
                return;
            }
            try
            {
                // Invalid JSON throws, which is caught and logged, and the previous data is kept.
                currentData = JsonUtility.FromJson<Data>(split[split.Length - 1]);
                dataDirty = true;
            }
            catch
            {
                Debug.Log("Bad message received");
            }

        }
    }

    /// <summary>
    /// Send message to server using socket connection.     
    /// </summary>
    private void SendMessage()
    {
        // Nothing is sent before the background thread has created the client.
        if (socketConnection == null)
        {
            return;
        }
        try
        {
            // Get a stream object for writing. 			
            NetworkStream stream = socketConnection.GetStream();
            if (stream.CanWrite)
            {
                string clientMessage = "createRoom";
                // Convert string message to byte array.                 
                byte[] clientMessageAsByteArray = Encoding.ASCII.GetBytes(clientMessage);
                // Write byte array to socketConnection stream.                 
                stream.Write(clientMessageAsByteArray, 0, clientMessageAsByteArray.Length);
                Debug.Log("Client sent his message - should be received by server");
            }
        }
        catch (SocketException e)
        {
            Debug.Log("Socket exception: " + e);
        }
    }
}
