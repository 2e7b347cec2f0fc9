/*
 * Food kinds with explicit values; None is 0, real foods run 1 to 18.
 */
using System;

[Serializable]
public enum FoodType
{
	None=0,
	Chicken=1,
	Salmon=2,
	Nectar=3,
	Pudding=4,
	Candy=5,
	Meat=6,
	Carrot=7,
	Tofu=8,
	Bread=9,
	Hamburger=10,
	Cake=11,
	IceCream=12,
	Noodle=13,
	Salad=14,
	Chocolate=15,
	Melon=16,
	Cookies=17,
	Eucalyptus=18,
}
