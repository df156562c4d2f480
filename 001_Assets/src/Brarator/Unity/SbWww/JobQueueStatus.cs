namespace Brarator.Unity.SbWww
{
	public enum JobQueueStatus
	{
		Running,
		Stoping,
		Stopped,
		ForcefullyStopped
	}
}
