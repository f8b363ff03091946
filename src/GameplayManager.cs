/*
 * Declares shared gameplay enums: item classes and equipment slots, character and controller
 * kinds, body parts with fixed values 0 to 4, and booster kinds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public enum ItemClass {
    Gold,
    Silver,
    Bronze
};


public enum ItemType {
    Weapon,
    Shield,
    Helmet,
    Chestguard,
    Boots,
}

public enum CharacterType {
    Player,
    AI,
    None
}

public enum ControllerType {
    NONE,
    Joystick,
    Finger
}

public enum BodyPart {
    LeftHand = 0,
    RightHand = 1,
    Head = 2,
    Chest = 3,
    Legs = 4
}

public enum BoosterType {
    Health,
    Shield,
    Rage
}
