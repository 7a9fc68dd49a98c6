/*
 * Byte flags in which Game is 1, Actor is 2, and GameAndActor combines both as 3.
 */
using System;

[Flags]
public enum PropertyTypeFlag : byte
{
    None = 0,
    Game = 1,
    Actor = 2,
    GameAndActor = 3
}
