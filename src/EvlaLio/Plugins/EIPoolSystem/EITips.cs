/*
 * Declares an empty EITips class and an abstract Tips component whose subclasses implement Show
 * with untyped arguments.
 */
using UnityEngine;

namespace EvlaLio.Plugins.EIPoolSystem
{
    /// <summary>
    /// 这是一系列指示的工具合集
    /// </summary>
    public class EITips { }


    public abstract class Tips:MonoBehaviour
    {
        public abstract void  Show(params  object [] args);
            
    }
}
