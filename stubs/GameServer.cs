// Stand-in for the game's server, which can't be had here: it answers its time, in seconds, from
// this machine's clock.
using System;
using UnityEngine;

public static class GameServer
{
    public static int GetTime()
    {
        int time = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        Engine.Print("server: time " + time);
        return time;
    }
}
