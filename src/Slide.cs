/*
 * Platform variant with the same collision rules that reports OnTrackType.Slide.
 */
using UnityEngine;

public class Slide : Platform
{
    public override OnTrackType GetOnTrackType()
    {
        return OnTrackType.Slide;
    }
}
