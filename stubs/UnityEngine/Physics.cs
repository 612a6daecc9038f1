// Stand-in for Unity's 3D trigger messages (Physics, no forces): a trigger box that comes to overlap another object's
// box sends OnTriggerEnter(Collider) to the scripts of both objects, and OnTriggerExit(Collider) when they part while
// both are still there (as in Unity, a box switched off or made inactive leaves without an exit).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Physics
	{
		static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

		internal static void Step()
		{
			BoxCollider.all.RemoveAll(box => box.destroyed || box.gameObject == null || box.gameObject.destroyed);
			var boxes = BoxCollider.all.Where(box => box.enabled && box.gameObject.activeInHierarchy).ToList();
			var now = new HashSet<(BoxCollider, BoxCollider)>();
			foreach (var a in boxes.Where(b => b.isTrigger))
				foreach (var b in boxes)
					if (a != b && !now.Contains((b, a)) && !a.transform.IsChildOf(b.transform) && !b.transform.IsChildOf(a.transform) && Overlap(a, b)) now.Add((a, b));
			foreach (var (a, b) in now.Where(pair => !touching.Contains(pair)).ToList()) Tell("OnTriggerEnter", a, b);
			foreach (var (a, b) in touching.Where(pair => !now.Contains(pair) && boxes.Contains(pair.Item1) && boxes.Contains(pair.Item2)).ToList()) Tell("OnTriggerExit", a, b);
			touching = now;
		}

		/// <summary>Sends a trigger message to the scripts of both boxes' objects, each with the other box (2D boxes too).</summary>
		internal static void Tell(string message, Component a, Component b)
		{
			foreach (var s in b.GetComponents<MonoBehaviour>()) Player.Send(s, message, a);
			foreach (var s in a.GetComponents<MonoBehaviour>()) Player.Send(s, message, b);
		}

		/// <summary>A box's centre and half size in the world: its object's position and the box scaled by the object's scale.</summary>
		static (Vector3 at, Vector3 half) Extent(BoxCollider box)
		{
			Vector3 s = box.transform.lossyScale, c = box.center;
			return (box.transform.position + new Vector3(c.x * s.x, c.y * s.y, c.z * s.z),
				new Vector3(Math.Abs(box.size.x * s.x) / 2, Math.Abs(box.size.y * s.y) / 2, Math.Abs(box.size.z * s.z) / 2));
		}

		static bool Overlap(BoxCollider a, BoxCollider b)
		{
			var (pa, ha) = Extent(a);
			var (pb, hb) = Extent(b);
			return Math.Abs(pa.x - pb.x) < ha.x + hb.x && Math.Abs(pa.y - pb.y) < ha.y + hb.y && Math.Abs(pa.z - pb.z) < ha.z + hb.z;
		}
	}
}
