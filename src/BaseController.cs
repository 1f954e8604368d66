/*
 * Empty virtual Init, Process and Release hooks that subclasses override.
 */
using UnityEngine;

public class BaseController : MonoBehaviour
{
	public GameObject self;

	public virtual void Init()
	{

	}

	public virtual void Process()
	{

	}

	public virtual void Release()
	{

	}
}
