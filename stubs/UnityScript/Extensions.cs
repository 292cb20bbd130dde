// Stand-in for UnityScript.Lang, the converted scripts' runtime helper: the length of an array.
using System;

namespace UnityScript.Lang
{
    public static class Extensions
    {
        public static int get_length(Array array) => array.Length;
    }
}
