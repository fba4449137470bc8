/*
 * Declares a ScriptableObject asset type and five plain classes for a music studio module, all
 * with empty bodies.
 */
using UnityEngine;

namespace EvlaLio.Modules.MusicStudio
{
    public class MusicProject : ScriptableObject
    {


    }


    public class MusicLibrary
    {

    }
    public class MusicInstrument
    { }
    public class MusicSoundTrack
    { }
    public class MusicMasterTrack
     { }
    public class MusicControlTrack
    { }
}
