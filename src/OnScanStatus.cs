/*
 * Callback that receives scan Progress updates.
 */
using System;
using Pathfinding;

public delegate void OnScanStatus(Progress progress);
