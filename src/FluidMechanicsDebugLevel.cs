/*
 * Enumerates three fluid-mechanics debug levels: None, Low and Invasive.
 */
using UnityEngine;

public enum FluidMechanicsDebugLevel { None, Low, Invasive }
