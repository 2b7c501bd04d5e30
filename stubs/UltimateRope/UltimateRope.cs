// Stand-in for the Ultimate Rope Editor asset (UltimateRope component). A small working replacement:
// Regenerate builds each segment as a chain of link objects (Rigidbody, CapsuleCollider,
// UltimateRopeLink) under the rope, from RopeStart to the first node's goNode and on from node to
// node. There is no joint solver: every physics step (and after each frame) the links are laid out
// evenly on the straight line between their segment's two ends and kept still, so the rope follows
// its ends. The joint settings are kept as set; no engine joints are made.
using System.Collections.Generic;
using UnityEngine;

public class UltimateRope : MonoBehaviour
{
	public enum EColliderType
	{
		None,
		Capsule
	}

	public class RopeNode
	{
		public GameObject goNode;
		public float fLength = 1f;
		public float fTotalLength = 1f;
		public int nNumLinks = 1;
		public int nTotalLinks = 1;
		public EColliderType eColliderType = EColliderType.Capsule;
		/// <summary>Links without a collider between two that have one (0: every link has one).</summary>
		public int nColliderSkip = 0;
		/// <summary>The segment's links from its start end; the segment's end is goNode.</summary>
		public GameObject[] segmentLinks = new GameObject[0];
	}

	public GameObject RopeStart;
	/// <summary>Null until the first CreateNewNode.</summary>
	public List<RopeNode> RopeNodes;
	public int RopeLayer = 0;
	public float RopeDiameter = 0.1f;
	public Material RopeMaterial;
	public Material RopeSectionMaterial;
	public float LinkMass = 1f;
	public int LinkSolverIterationCount = 6;
	public float LinkJointAngularXLimit;
	public float LinkJointAngularYLimit;
	public float LinkJointAngularZLimit;
	public float LinkJointMaxForceValue;
	public ConfigurableJointMotion JointMotion;

	/// <summary>Inserts a new node after the given index (-1: as the first node).</summary>
	public void CreateNewNode(int afterIndex)
	{
		if (RopeNodes == null)
			RopeNodes = new List<RopeNode>();
		RopeNodes.Insert(Mathf.Clamp(afterIndex + 1, 0, RopeNodes.Count), new RopeNode());
	}

	/// <summary>
	/// Builds the links of every node: nNumLinks (at least 1) each, fLength / nNumLinks long, of
	/// LinkMass. resetTotals sets each node's fTotalLength and nTotalLinks from fLength and nNumLinks.
	/// Without recreateLinks a segment keeps its link objects when their count still fits and only
	/// takes the new length, mass and layer.
	/// </summary>
	public void Regenerate(bool resetTotals, bool recreateLinks)
	{
		if (RopeNodes == null)
			return;
		foreach (RopeNode node in RopeNodes)
		{
			int count = Mathf.Max(1, node.nNumLinks);
			if (resetTotals)
			{
				node.fTotalLength = node.fLength;
				node.nTotalLinks = count;
			}
			if (recreateLinks || !LinksIntact(node, count))
			{
				DestroyLinks(node);
				node.segmentLinks = new GameObject[count];
				for (int i = 0; i < count; i++)
					node.segmentLinks[i] = CreateLink(node, i);
			}
			float linkLength = node.fLength / count;
			foreach (GameObject link in node.segmentLinks)
				SetUpLink(link, linkLength);
		}
		PlaceLinks();
	}

	void FixedUpdate()
	{
		PlaceLinks();
	}

	void LateUpdate()
	{
		PlaceLinks();
	}

	private static bool LinksIntact(RopeNode node, int count)
	{
		if (node.segmentLinks == null || node.segmentLinks.Length != count)
			return false;
		foreach (GameObject link in node.segmentLinks)
		{
			if (link == null)
				return false;
		}
		return true;
	}

	private static void DestroyLinks(RopeNode node)
	{
		if (node.segmentLinks == null)
			return;
		foreach (GameObject link in node.segmentLinks)
		{
			if (link != null)
				DestroyImmediate(link);
		}
	}

	private GameObject CreateLink(RopeNode node, int index)
	{
		var link = new GameObject("Link " + index);
		link.transform.parent = transform;
		link.transform.position = transform.position;
		link.AddComponent<Rigidbody>();
		bool hasCollider = node.eColliderType == EColliderType.Capsule && index % (Mathf.Max(0, node.nColliderSkip) + 1) == 0;
		if (hasCollider)
			link.AddComponent<CapsuleCollider>();
		link.AddComponent<UltimateRopeLink>();
		return link;
	}

	// A link's local up axis runs along the rope, from the link's position to the next link.
	private void SetUpLink(GameObject link, float linkLength)
	{
		link.layer = RopeLayer;
		link.GetComponent<Rigidbody>().mass = LinkMass;
		var capsule = link.GetComponent<CapsuleCollider>();
		if (capsule != null)
		{
			capsule.radius = RopeDiameter * 0.5f;
			capsule.height = linkLength + RopeDiameter;
			capsule.center = new Vector3(0f, linkLength * 0.5f, 0f);
		}
	}

	private void PlaceLinks()
	{
		if (RopeNodes == null)
			return;
		GameObject from = RopeStart;
		foreach (RopeNode node in RopeNodes)
		{
			GameObject to = node.goNode;
			if (from != null && to != null && node.segmentLinks != null)
			{
				Vector3 start = from.transform.position;
				Vector3 span = to.transform.position - start;
				Quaternion rotation = span.sqrMagnitude > 0f ? Quaternion.FromToRotation(Vector3.up, span) : Quaternion.identity;
				for (int i = 0; i < node.segmentLinks.Length; i++)
				{
					GameObject link = node.segmentLinks[i];
					if (link == null)
						continue;
					link.transform.position = start + span * ((float)i / node.segmentLinks.Length);
					link.transform.rotation = rotation;
					var body = link.GetComponent<Rigidbody>();
					if (body != null)
					{
						body.velocity = Vector3.zero;
						body.angularVelocity = Vector3.zero;
					}
				}
			}
			from = to;
		}
	}
}
