/// <summary>
/// Holds only Idle; no other character state is defined here.
/// </summary>
public enum CharacterState { Idle }
