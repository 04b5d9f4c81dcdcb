/*
 * Item numbers store items from none = 0, the default, up to 23. ItemCategories groups them under
 * lower-case names that match item prefixes such as shoes and agent. TrainerProperty and
 * ShoeProperty member names spell the same strings as Constants.DB.StoreItems.Properties' Trainer
 * and Shoes keys.
 */
using UnityEngine;

public enum Item
{
	none = 0,
	remove_ads = 1,
    basic_shoes = 2,
    premium_shoes = 3,
    shoes = 4,
    basic_agent = 5,
    premium_agent = 6,
    agent = 7,
    basic_trainer = 8,
    premium_trainer = 9,
    trainer = 10,
    coinsmall = 11,
    coinmedium = 12,
    coinlarge = 13,
    coinhuge = 14,
    premiumcoinsmall = 15,
    premiumcoinmedium = 16,
    premiumcoinlarge = 17,
    premiumcoinhuge = 18,
    bundle1 = 19,
    bundle_coins_shoes = 20,
    bundle_coins_bux = 21, 
    bundle_coins_double = 22 ,
    bundle_bux_double = 23,
}


public enum ItemCategories
{
    remove_ads = 0,
    shoes = 1,
    agent = 2,
    trainer = 3,
    coins = 4,
    premiumcoins = 5,
    bundle = 6
}

public enum TrainerProperty
{
    duration = 0,
    match = 1,
    training = 2
}

public enum ShoeProperty
{
    power = 0,
    swing = 1,
    speed = 2,
}
