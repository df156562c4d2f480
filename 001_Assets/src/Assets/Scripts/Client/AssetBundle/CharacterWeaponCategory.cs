public enum CharacterWeaponCategory
{
	None,
	OneHandedMelee,
	TwoHandedMelee,
	Polearm,
	Shield,
	Bow,
	Crossbow_1h,
	Crossbow_2h,
	Throwing,
	OneHandedMagic,
	TwoHandedMagic
}

public enum CharacterWeaponThrust
{
	Never,
	Sometimes,
	Always
}
