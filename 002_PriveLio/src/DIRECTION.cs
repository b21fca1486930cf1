public enum DIRECTION
{
	NONE,
	UP,
	DOWN,
	LEFT,
	RIGHT,
	RANDOM,
}
