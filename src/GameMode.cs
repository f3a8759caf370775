/*
 * Enumerates the five game modes, from first-person play to the menu.
 */
using UnityEngine;

public enum GameMode{ FirstPerson, Construction, Cabling, Controlling, Menu}
