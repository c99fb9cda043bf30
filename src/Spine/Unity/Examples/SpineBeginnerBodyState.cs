/*
 * Three body states, Idle, Running and Jumping; Idle is the default.
 */
namespace Spine.Unity.Examples {
	public enum SpineBeginnerBodyState {
		Idle, Running, Jumping
	}
}
