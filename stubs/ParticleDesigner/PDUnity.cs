// Stand-in for the Particle Designer player (SeventyOneSquared.PDUnity): an emitter's switches only.
using UnityEngine;

namespace SeventyOneSquared
{
	public class PDUnity : MonoBehaviour
	{
		public bool Running;
		public bool AutoLoop;
	}
}
