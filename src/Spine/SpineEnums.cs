/*
 * Spine enums for attachments, blending, path modes, texture wrapping and transform inheritance.
 */
using System;

namespace Spine
{
    public enum AttachmentType
    {
        Region = 0,
        Boundingbox = 1,
        Mesh = 2,
        Linkedmesh = 3,
        Path = 4,
    }

    public enum BlendMode
    {
        normal = 0,
        additive = 1,
        multiply = 2,
        screen = 3,
    }

    public enum PositionMode
    {
        Fixed = 0,
        Percent = 1,
    }

    public enum RotateMode
    {
        Tangent = 0,
        Chain = 1,
        ChainScale = 2,
    }

    public enum SpacingMode
    {
        Length = 0,
        Fixed = 1,
        /// <summary>
        /// Percent is 2 here but 1 in PositionMode, so a value cannot be cast between the two
        /// enums.
        /// </summary>
        Percent = 2,
    }

    public enum TextureWrap
    {
        MirroredRepeat = 0,
        ClampToEdge = 1,
        Repeat = 2,
    }

    /// <summary>
    /// OnlyTranslation is 7, which sets NoRotationOrReflection 1, NoScale 2 and bit 4;
    /// NoScaleOrReflection is 6, which is NoScale plus bit 4.
    /// </summary>
    [Flags]
    public enum TransformMode
    {
        Normal = 0,
        OnlyTranslation = 7,
        NoRotationOrReflection = 1,
        NoScale = 2,
        NoScaleOrReflection = 6,
    }
}
