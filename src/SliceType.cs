/*
 * Three ways a slice can act: along a line, pushing, pulling.
 */
using UnityEngine;

public enum SliceType {Line, Push, Pull};
