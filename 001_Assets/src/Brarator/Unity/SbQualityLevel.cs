namespace Brarator.Unity {
    public enum SbQualityLevel {
        OFF,
        LOW,
        MID,
        HIGH,
        MAX
    }
}
