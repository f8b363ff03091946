/*
 * Enumerates value kinds: Gold, Crystal or InApp.
 */
using System;
using UnityEngine;

public enum ValueType {
    Gold,
    Crystal,
    InApp
}
