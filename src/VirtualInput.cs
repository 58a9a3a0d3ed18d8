/*
 * Shared store of virtual control state. Setters write to and getters read from one lazily created
 * instance, so values persist until they are overwritten.
 */
using System;

public class VirtualInput {
	public enum Axis {
		Vertical,
		Horizontal
	}
	
	public enum Button {
		Jump,
		Fire,
		Gas,
		Break,
		SteerLeft,
		SteerRight
	}
	
	private static VirtualInput _instance;
	
	private float[] axisData;
	private bool[] buttonData;
	
	private int axisCount;
	private int buttonCount;
	
	private VirtualInput() {
		// Array sizes follow the enum member counts, and each enum value casts to its own slot;
		// for example, Button.Fire indexes 1.
		axisCount = Enum.GetValues(typeof(Axis)).Length;
		axisData = new float[axisCount];
		
		for (int i = 0; i < axisCount; i++) {
			axisData[i] = 0f;
		}
		
		buttonCount = Enum.GetValues(typeof(Button)).Length;
		buttonData = new bool[buttonCount];
		
		for (int i = 0; i < buttonCount; i++) {
			buttonData[i] = false;
		}
	}
	
	private static VirtualInput instance {
		get {
			// Created on first use by any getter or setter.
			if (_instance == null) {
				_instance = new VirtualInput();
			}
			return _instance;
		}
	}
	
	public static float GetAxis(Axis axis) {
		return instance.axisData[(int)axis];
	}
	
	public static void SetAxis(Axis axis, float value) {
		instance.axisData[(int)axis] = value;
	}
	
	public static bool GetButton(Button button) {
		return instance.buttonData[(int)button];
	}
	
	public static void SetButton(Button button, bool value) {
		instance.buttonData[(int)button] = value;
	}
}
