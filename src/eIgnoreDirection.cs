/*
 * Six directions numbered 0 to 5; NONE is -1 and MAX equals six.
 */
using UnityEngine;


//方向枚举
public enum eIgnoreDirection{
	EIGNORE_NONE = -1,
	EIGNORE_LEFT=0,
	EIGNORE_LEFT_UP,
	EIGNORE_RIGHT_UP,
	EIGNORE_RIGHT,
	EIGNORE_RIGHT_DOWN,
	EIGNORE_LEFT_DOWN,
	EIGNORE_MAX,
}
