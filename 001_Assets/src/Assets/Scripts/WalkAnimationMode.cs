public enum WalkAnimationMode {
	Forward,
	Backward,
	Left,
	Right,
	TurnLeft,
	TurnRight,
	Run
}
