namespace Z.Tools.ZTween
{
    /// <summary>
    /// What a ZTween applies its value to; NONE applies nothing.
    /// </summary>
    public enum ZTweenActionType
    {
        NONE,
        AUDIO_VOLUME,
        TRANSFORM_POSITION,
        TRANSFORM_POSITION_LOCAL,
        TRANSFORM_ROTATION,
        TRANSFORM_ROTATION_LOCAL,
        TRANSFORM_SCALE_LOCAL,
        ALPHA_SPRITE,
        COLOR_SPRITE
    }
}
