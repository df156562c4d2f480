public enum MapSceneryObjectRotation
{
    Lock90Degrees,
    Full360Degrees
}
