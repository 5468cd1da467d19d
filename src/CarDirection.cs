/// <summary>
/// Four directions; Scene gives the truck Normal as its carPosition.
/// </summary>
public enum CarDirection { Right, Left, Normal, Static }
