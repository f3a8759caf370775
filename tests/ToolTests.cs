/*
 * Covers the hand that switches tools, the remote control and its relay server, the Escape double
 * tap and the joint reader. The remote's socket runs on its own thread and reports through the
 * log, so RunUntil waits on the log in real time as well as in frames. The relay test runs the
 * server as a mono process and talks to it over its standard input and output.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

public class ToolTests : SceneTest
{
    static bool Active(string name) => Get<Transform>(name).gameObject.activeSelf;

    // Runs frames, in real time too, until the log holds text (the socket thread runs beside them).
    void RunUntil(string text)
    {
        // At most 100 rounds of 50 ms, about five seconds, before the final assertion fails with
        // the log unmatched.
        for (int i = 0; i < 100 && !log.ToString().Contains(text); i++)
        {
            Thread.Sleep(50);
            Run("wait 1");
        }
        Assert.Contains(text, log.ToString());
    }

    [Fact]
    public void KeyTwoLowersTheHandThenSwitchesToThePointerAndRaisesIt()
    {
        var hand = Get<ShakyHand>("Shaky Hand");
        // Alpha2 begins lowering the hand; the glue gun stays out until the next wait, when the
        // pointer replaces it at index 1.
        Run("Alpha2", "-Alpha2", "wait 2");
        Assert.True(hand.hideHandheld);
        Assert.True(Active("Glue Gun"));
        Run("wait 1");
        Assert.False(Active("Glue Gun"));
        Assert.True(Active("Pointer"));
        Assert.Equal(1, Get<ChangeHandheld>("Shaky Hand").currentIndex);
        Run("wait 4");
        Assert.Equal(0, hand.hidden);
    }

    [Fact]
    public void TheSwitchWaitsForIsHiddenAndTheCurrentIndexDoesNothing()
    {
        var hand = Get<ShakyHand>("Shaky Hand");
        var change = Get<ChangeHandheld>("Shaky Hand");
        Run("Alpha1", "-Alpha1");
        Assert.False(hand.hideHandheld);
        Assert.Null(change.next);
        Run("Alpha2");
        Assert.Equal(0, change.currentIndex);
        // The switch happens only when isHidden fires, and invoking it by hand makes it happen at
        // once.
        hand.isHidden.Invoke();
        Assert.Same(Get<Handheld>("Pointer"), change.current);
        Assert.Equal(1, change.currentIndex);
        Assert.False(hand.hideHandheld);
    }

    [Fact]
    public void RemoteGetsRoomIdQrCodeAndDataFromTheRelayServer()
    {
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RemoteControlServer.exe");
        var server = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" {port}") { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
        try
        {
            Assert.StartsWith("Listening", server.StandardOutput.ReadLine());
            Get<NetworkedControl>("Remote").PORT = port;
            Run("enable Remote");
            RunUntil("Generate QR payload");
            // Substring(20) skips the 19 characters of Generate QR payload and the one after them.
            var payload = log.ToString().Split('\n').First(l => l.StartsWith("Generate QR payload")).Substring(20).Trim();
            var received = log.ToString().Split('\n').First(l => l.Contains("received as: roomId:")).Trim();
            // The room id is the text after the first colon at or past index 30 of the received
            // line, and the payload must end with it.
            Assert.EndsWith("roomId=" + received.Substring(received.IndexOf(':', 30) + 1), payload);
            var texture = (Texture2D)Get<RawImage>("Remote").texture;
            Assert.Equal(256, texture.width);
            Assert.Equal(256, texture.height);
            var pixels = texture.GetPixels32();
            // Texture rows run from the bottom up.
            var gray = Enumerable.Range(0, 256 * 256).Select(i => pixels[(255 - i / 256) * 256 + i % 256].r).ToArray();
            var source = new RGBLuminanceSource(gray, 256, 256, RGBLuminanceSource.BitmapFormat.Gray8);
            Assert.Equal(payload, new QRCodeReader().decode(new BinaryBitmap(new HybridBinarizer(source))).Text);

            server.StandardInput.WriteLine("{\"Left\":0.5,\"Right\":-1}");
            RunUntil("SetAxis Right : -1");
            Assert.Contains("SetAxis Left : 0.5", log.ToString());
            server.StandardInput.WriteLine("not json");
            RunUntil("Bad message received");
            // The end of its input stops the server; the remote tries to connect again.
            server.StandardInput.Close();
            RunUntil("connection try 1");
        }
        finally
        {
            if (!server.HasExited)
            {
                server.Kill();
            }
            server.WaitForExit(5000);
        }
    }

    [Fact]
    public void ParseMessageTakesTheLastDataPartAndIgnoresOtherMessages()
    {
        // With port 1 the remote keeps retrying, while ParseMessage is called directly through
        // reflection.
        Get<NetworkedControl>("Remote").PORT = 1;
        Run("enable Remote");
        RunUntil("connection try 4");
        var parse = typeof(NetworkedControl).GetMethod("ParseMessage", BindingFlags.Instance | BindingFlags.NonPublic);
        var remote = Get<NetworkedControl>("Remote");
        parse.Invoke(remote, new object[] { "hello" });
        // With two data parts only the last applies, so Left becomes 0.25, not 9; the plain hello
        // is ignored.
        parse.Invoke(remote, new object[] { "data:{\"Left\":9}data:{\"Left\":0.25,\"Right\":1}" });
        Run("wait 1");
        Assert.Contains("SetAxis Left : 0.25", log.ToString());
        Assert.Contains("SetAxis Right : 1", log.ToString());
        Assert.DoesNotContain("Generate QR", log.ToString());
        Assert.Contains("Socket exception", log.ToString());
    }

    [Fact]
    public void EscapeTwiceWithinTheWindowReloadsTheSceneOnce()
    {
        var player = Get<Transform>("Player");
        Run("Escape", "-Escape", "wait 4", "Escape", "-Escape", "wait 4");
        // Taps four waits apart do not count as a double tap; a destroyed Unity object compares
        // false, so the player reference shows when the scene reloads.
        Assert.True(player);
        Run("Escape", "-Escape", "Escape", "-Escape", "wait 2");
        Assert.False(player);
        Assert.Equal(1, log.ToString().Split('\n').Count(l => l.StartsWith("Tapped Escape False")));
    }

    [Fact]
    public void JointInfoReadsOnlyRevoluteJoints()
    {
        var info = Get<JointInfo>("Rudder");
        Run("wait 5");
        var position = info.jointPosition;
        Assert.InRange(position, 0.05f, 0.15f);
        Assert.Equal(0.2f, info.jointVelocity);
        Get<ArticulationBody>("Rudder").jointType = ArticulationJointType.FixedJoint;
        Run("wait 5");
        // Once the joint is fixed, the reader keeps its last revolute position instead of reading
        // a new one.
        Assert.Equal(position, info.jointPosition);
    }
}
