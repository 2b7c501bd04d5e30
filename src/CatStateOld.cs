/*
 * Two ways to model a CatController state: the abstract CatState, whose subclasses override Enter,
 * Update, Interrupt and Exit, and the older CatStateOld, which wraps three optional delegates.
 * CatStatesCollection is a singleton lookup of CatStateOld by string key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class CatState
{
	protected StageCode stageCode;

	public CatState(CatController cat)
	{
		Cat = cat;
	}

	public CatController Cat { get; private set; }

	/// <summary>
	/// Subclasses that override Exit should call this base so the controller's current state is
	/// reset.
	/// </summary>
	public virtual void Exit()
	{
		Cat.ResetCurrentState();
	}
	
	public abstract void Enter();
	
	public abstract void Update();
	
	public abstract void Interrupt();
}

public class CatStateOld
{
	private readonly Action<CatController> _onEnter;
	private readonly Action<CatController> _onUpdate;
	private readonly Action<CatController> _onExit;
	
	public CatStateOld(Action<CatController> onEnter, Action<CatController> onUpdate, Action<CatController> onExit)
	{
		_onEnter = onEnter;
		_onUpdate = onUpdate;
		_onExit = onExit;
	}

	public void Enter(CatController cat)
	{
		// Each callback is optional; a null delegate makes the call a no-op.
		if (_onEnter != null) _onEnter(cat);
	}
	
	public void Update(CatController cat)
	{
		if (_onUpdate != null) _onUpdate(cat);
	}
	
	public void Exit(CatController cat)
	{
		if (_onExit != null) _onExit(cat);
	}
}

public class CatStatesCollection
{
	private Dictionary<string, CatStateOld> _catStates = new Dictionary<string, CatStateOld>();

	private CatStatesCollection()
	{
	}

	public static readonly CatStatesCollection instance = new CatStatesCollection();

	public CatStateOld GetGetState(string key)
	{
		// Throws KeyNotFoundException for an unknown key.
		return _catStates[key];
	}
}
