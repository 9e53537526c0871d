/*
 * Lists the eleven lobby menus, numbered 0 for Main through 10 for HeroArena.
 */
using UnityEngine;

public enum EStageLobbyMenu {
	Main = 0,
	Hero,
	Inven,
	Friend,
	Collection,
	Post,
	Shop,
	Dungeon,
	Arena,
	ArenaReady,
	HeroArena,
}
