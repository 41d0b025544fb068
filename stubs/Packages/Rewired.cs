// Stand-in for Rewired's players: every player reads the same keyboard through the engine
// stand-in's Input name table. Written from the game's calls; not the package's code.
using UnityEngine;

namespace Rewired
{
    public class Player
    {
        public float GetAxis(string actionName) { return Input.GetAxis(actionName); }
        public bool GetButton(string actionName) { return Input.GetButton(actionName); }
        public bool GetButtonDown(string actionName) { return Input.GetButtonDown(actionName); }
        public bool GetButtonUp(string actionName) { return Input.GetButtonUp(actionName); }
    }

    public class PlayerHelper
    {
        public Player GetPlayer(int playerId) { return new Player(); }
        public Player GetSystemPlayer() { return new Player(); }
    }

    public static class ReInput
    {
        public static readonly PlayerHelper players = new PlayerHelper();
    }
}
