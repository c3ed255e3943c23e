/*
 * Serializable text style for image notifications: text and stroke colors, width offset and font
 * name, all passed to the Java side.
 */
namespace RalbeVex.Public
{
    using System;
    using UnityEngine;

    [Serializable]
    public class NotifyParams
    {
        public Color notifyTextColor;
        public Color notifyTextStrokeColor;
        public int notifyTextWidthOffset;
        public string notifyTextFontName;
    }
}
