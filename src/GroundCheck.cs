/*
 * Decides whether an object counts as grounded: it touches a Ground itself, or it can reach one
 * through the objects it bumped into or through joints that still exist. Awake records each joint
 * to another GroundCheck as one link that both ends share. CheckForGround then runs a depth-first
 * search over that graph. One visited list holds both instance ids and link ids, so cycles end the
 * search.
 */
using System.Collections.Generic;
using UnityEngine;

public class GroundCheck : MonoBehaviour
{
	private class GdLink
	{
		private static int _lastId;

		public int Id { get; private set; }

		public Joint Joint { get; private set; }

		public GroundCheck Parent { get; private set; }

		public GroundCheck Child { get; private set; }

		public bool IsBroken => Joint == null;

		public GdLink(Joint joint, GroundCheck parent, GroundCheck child)
		{
			// Link ids count down from -1, one per link created.
			_lastId--;
			Id = _lastId;
			Joint = joint;
			Parent = parent;
			Child = child;
		}
	}

	private bool _TouchGround;

	private GroundCheck _collider;

	private List<int> _CheckedIds = new List<int>();

	private readonly List<GdLink> _links = new List<GdLink>();

	protected virtual void Awake()
	{
		Joint component = GetComponent<Joint>();
		if (component != null && component.connectedBody != null)
		{
			GroundCheck component2 = component.connectedBody.GetComponent<GroundCheck>();
			if (component2 != null)
			{
				GdLink item = new GdLink(component, component2, this);
				component2._links.Add(item);
				_links.Add(item);
			}
		}
	}

	protected virtual void OnCollisionEnter(Collision collision)
	{
		if (!_TouchGround)
		{
			// Only the first contact after losing the ground is stored, and _collider is null when
			// the other object has no GroundCheck.
			_TouchGround = collision.gameObject.GetComponent<Ground>() != null;
			_collider = collision.gameObject.GetComponent<GroundCheck>();
		}
	}

	protected virtual void OnCollisionExit(Collision collision)
	{
		// Any exit clears _collider, but the ground flag drops only when a Ground is left.
		_collider = null;
		if (_TouchGround && collision.gameObject.GetComponent<Ground>() != null)
		{
			_TouchGround = false;
		}
	}

	public bool CheckForGround()
	{
		_CheckedIds.Clear();
		return Check(this, _CheckedIds);
	}

	private static bool Check(GroundCheck groundCheck, List<int> checkids)
	{
		// A repeat visit returns false so each node is searched once.
		if (checkids.Contains(groundCheck.GetInstanceID()))
		{
			return false;
		}
		checkids.Add(groundCheck.GetInstanceID());
		if (groundCheck._TouchGround)
		{
			return true;
		}
		if (groundCheck._collider != null)
		{
			if (groundCheck._collider._TouchGround)
			{
				return true;
			}
			if (Check(groundCheck._collider, checkids))
			{
				return true;
			}
		}
		foreach (GdLink link in groundCheck._links)
		{
			if (checkids.Contains(link.Id))
			{
				continue;
			}
			checkids.Add(link.Id);
			// A destroyed joint leaves its link in the list but stops the search there.
			if (link.IsBroken)
			{
				continue;
			}
			if (link.Parent != groundCheck && Check(link.Parent, checkids))
			{
				return true;
			}
			if (link.Child != groundCheck && Check(link.Child, checkids))
			{
				return true;
			}
		}
		return false;
	}
}
