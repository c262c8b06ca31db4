/// <summary>
/// Holds the string keys for music, sound effects and voice lines as compile-time constants,
/// grouped by comments into background music, effects and per-game sets. Most values repeat their
/// identifier exactly, but several do not. Some carry a file extension, some are bare words or a
/// prefix, one is a format pattern, and the fishing and drone entries use values worded differently
/// from their names. Because const strings are inlined into every compiled caller, a changed value
/// reaches only assemblies rebuilt against this class.
/// </summary>
public class AudioFileNames
{
	//BGM
	public const string BGM_mini_games_egg_drop_intro = "BGM_mini_games_egg_drop_intro";
	/// <summary>
	/// In this background-music group every value matches its identifier character for character,
	/// so searching for the identifier text also finds the stored key.
	/// </summary>
	public const string BGM_mini_games_egg_drop_lose = "BGM_mini_games_egg_drop_lose";
	public const string BGM_mini_games_egg_drop_lose_pause = "BGM_mini_games_egg_drop_lose_pause";
	public const string BGM_mini_games_egg_drop_main = "BGM_mini_games_egg_drop_main";
	public const string BGM_mini_games_egg_drop_win = "BGM_mini_games_egg_drop_win";
	public const string BGM_mini_games_egg_drop_win_pause = "BGM_mini_games_egg_drop_win_pause";
	/// <summary>
	/// The throwing entries mix mini_game and mini_games in both identifier and value, so each key
	/// must be copied exactly rather than built from a pattern.
	/// </summary>
	public const string BGM_mini_game_throwing = "BGM_mini_game_throwing";
	public const string BGM_mini_games_throwing_intro = "BGM_mini_games_throwing_intro";
	public const string BGM_mini_game_throwing_lose = "BGM_mini_game_throwing_lose";
	public const string BGM_mini_game_throwing_pause_loop = "BGM_mini_game_throwing_pause_loop";
	public const string BGM_mini_game_throwing_win = "BGM_mini_game_throwing_win";
	public const string BGM_amazing_world_load_screen_loop = "BGM_amazing_world_load_screen_loop";
	/// <summary>
	/// Unlike its neighbours, the value differs from the identifier and uses capital letters; a
	/// case-sensitive match must use "BGM_Fishing_Game" exactly as written.
	/// </summary>
	public const string BGM_fishing = "BGM_Fishing_Game";	
	public const string BGM_reward_music = "BGM_reward_music";
	
	//SFX revamp
	public const string DockDown = "dock_down.mp3";
	public const string DockUp = "dock_up.mp3";

	/// <summary>
	/// Unlike the full keys around them, these four are bare lowercase words with no BGM or SFX
	/// prefix and no extension.
	/// </summary>
	public const string Minigame_Intro = "intro";
	public const string Minigame_Main = "main";
	public const string Minigame_Pause = "pause";
	public const string Minigame_Win = "win";
	
	/// <summary>
	/// From here through the UI goal window entry, each value again equals its identifier.
	/// </summary>
	public const string SFX_finish_mission_chain = "SFX_finish_mission_chain";
	public const string SFX_mini_games_complete_failure = "SFX_mini_games_complete_failure";
	public const string SFX_mini_game_egg_drop_catching_wrong_object = "SFX_mini_game_egg_drop_catching_wrong_object";
	public const string SFX_mini_game_egg_drop_catching_positive = "SFX_mini_game_egg_drop_catching_positive";
	public const string SFX_mini_game_egg_drop_wind_heavy = "SFX_mini_game_egg_drop_wind_heavy";
	public const string SFX_mini_game_egg_drop_wind_light = "SFX_mini_game_egg_drop_wind_light";
	public const string SFX_mini_games_minor_failure = "SFX_mini_games_minor_failure";
	public const string SFX_mini_games_swap_checkmark = "SFX_mini_games_swap_checkmark";
	public const string SFX_mini_games_swap_ending_sequence = "SFX_mini_games_swap_ending_sequence";
	public const string SFX_mini_games_swap_items_move = "SFX_mini_games_swap_items_move";
	public const string SFX_mini_games_swap_items_move_chimes = "SFX_mini_games_swap_items_move_chimes";
	public const string SFX_mini_games_swap_select = "SFX_mini_games_swap_select";
	public const string SFX_reward_XP_collect = "SFX_reward_XP_collect";
	public const string SFX_reward_XP_slide_in = "SFX_reward_XP_slide_in";
	public const string SFX_reward_collect_riser = "SFX_reward_collect_riser";
	public const string SFX_reward_XP_collect_levelup = "SFX_reward_XP_collect_levelup";
	public const string SFX_reward_XP_collect_end = "SFX_reward_XP_collect_end";
	public const string SFX_reward_SP_slide_in = "SFX_reward_SP_slide_in";
	public const string SFX_reward_SP_collect = "SFX_reward_SP_collect";
	public const string SFX_reward_SP_collect_levelup = "SFX_reward_SP_collect_levelup";
	public const string SFX_reward_SP_slide_out = "SFX_reward_SP_slide_out";
	public const string SFX_reward_SP_collect_end = "SFX_reward_SP_collect_end";
	public const string SFX_reward_accept_button = "SFX_reward_accept_button";
	public const string SFX_reward_big_rainbow = "SFX_reward_big_rainbow";
	public const string SFX_reward_box_close = "SFX_reward_box_close";
	public const string SFX_reward_box_fall = "SFX_reward_box_fall";
	public const string SFX_reward_box_open = "SFX_reward_box_open";
	public const string SFX_reward_close_tab = "SFX_reward_close_tab";
	public const string SFX_reward_collect_coin = "SFX_reward_collect_coin";
	public const string SFX_reward_open_tab = "SFX_reward_open_tab";
	public const string SFX_reward_return_to_npc = "SFX_reward_return_to_npc";
	public const string SFX_reward_rp_tab = "SFX_reward_rp_tab";
	public const string SFX_reward_small_rainbow = "SFX_reward_small_rainbow";
	public const string SFX_reward_xp_tab = "SFX_reward_xp_tab";
	public const string SFX_springtime_zone_teleport_2d = "SFX_springtime_zone_teleport_2d";
	public const string SFX_SPZ_free_play_account_pop_up_2d = "SFX_SPZ_free_play_account_pop_up_2d";
	public const string SFX_UI_goal_window_appear = "SFX_UI_goal_window_appear";
	
	/// <summary>
	/// WooHoo is lowercase with no SFX prefix, which breaks the naming pattern of the entries that
	/// follow.
	/// </summary>
	public const string WooHoo = "woo_hoo";
	public const string SFX_SPZ_item_collecting_progress_bucket_animation_2d = "SFX_SPZ_item_collecting_progress_bucket_animation_2d";
	public const string SFX_SPZ_item_collecting_progress_spash_2d = "SFX_SPZ_item_collecting_progress_spash_2d";
	public const string SFX_SPZ_item_collecting_progress_bucket_animation_end_2d = "SFX_SPZ_item_collecting_progress_bucket_animation_end_2d";
	
	/// <summary>
	/// The value ends in an underscore, so concatenation gives a key directly: "simon_" + "1"
	/// yields "simon_1".
	/// </summary>
	public const string SFX_Simon_prefix = "simon_";
	/// <summary>
	/// A composite format pattern with one placeholder: string.Format(DIAG_Task_Declined, "abc")
	/// yields "DIAG_SPZ_abc_Rejected.mp3". Used unformatted, the literal {0} stays in the name.
	/// </summary>
	public const string DIAG_Task_Declined = "DIAG_SPZ_{0}_Rejected.mp3";
	
	//Puzzle Game	
	public const string BGM_Puzzle_Game = "BGM_Puzzle_Game";
	
	public const string SFX_puzzle_game_mouseover = "SFX_puzzle_game_mouseover";
	public const string SFX_puzzle_game_rotate = "SFX_puzzle_game_rotate";
	public const string SFX_puzzle_game_rotate_all = "SFX_puzzle_game_rotate_all";
	public const string SFX_puzzle_micro_game_piece_fit = "SFX_puzzle_micro_game_piece_fit";
	public const string SFX_puzzle_micro_game_piece_pickup = "SFX_puzzle_micro_game_piece_pickup";
	public const string SFX_puzzle_micro_game_wrong_piece = "SFX_puzzle_micro_game_wrong_piece";
	public const string SFX_puzzle_micro_game_pieces_break_apart = "SFX_puzzle_micro_game_pieces_break_apart";

	/// <summary>
	/// This entry sits under the Puzzle Game heading, but neither its name nor its value carries a
	/// puzzle prefix.
	/// </summary>
	public const string SFX_achievement_notification = "SFX_achievement_notification";
	
	//FISHING
	public const string SFX_fishing_rod_swing = "SFX_rod_swing";
	public const string SFX_fishing_cast = "SFX_cast";
	public const string SFX_fishing_cast_splash = "SFX_cast_splash";
	public const string SFX_fishing_cut_to_underwater = "SFX_cut_to_underwater_view";
	public const string SFX_fishing_underwater_fx = "SFX_underwater_fx";
	public const string SFX_fishing_reeling_start = "SFX_reel_in_start";
	public const string SFX_fishing_reeling_loop = "SFX_reel_in_loop";
	public const string SFX_fishing_reeling_end = "SFX_reel_in_release";
	public const string SFX_fishing_tug_start = "SFX_tug_start";
	public const string SFX_fishing_tug_loop = "SFX_tug_sustain";
	public const string SFX_fishing_tug_end = "SFX_tug_release";
	public const string SFX_fishing_tug_short = "SFX_tug_short";
	public const string SFX_fishing_tug_medium = "SFX_tug_medium";	
	public const string SFX_fishing_tug_long = "SFX_tug_long";
	public const string SFX_fishing_reward = "SFX_caught_tada";
	public const string SFX_fishing_wait = "SFX_wait";
	
	//SPACE
	public const string SFX_space_game_frozen = "SFX_space_game_frozen";
	public const string SFX_space_game_unfrozen = "SFX_space_game_unfrozen";
	
	//SPACE - DRONE BAY
	public const string SFX_drone_75_capacity = "75_capacity";
	public const string SFX_drone_50_capacity = "the_laser_is_now_half";
	public const string SFX_drone_25_capacity = "attention_team";
	public const string SFX_drone_first_msg = "hurry_team";
	
	/// <summary>
	/// These values are likewise phrase openings unrelated to the identifier wording. Editing one
	/// string changes the key at every use of that constant while the identifier stays the same.
	/// </summary>
	public const string SFX_drone_initial = "i_dont_want_to_alarm";
	public const string SFX_drone_middle = "the_mechanix_is_halfway";
	public const string SFX_drone_final = "the_mechanix_is_extremely";
	public const string SFX_drone_fire_1 = "firing_the_laser_now";
	public const string SFX_drone_fire_2 = "preparing_to_fire_the_laser";
	public const string SFX_drone_fire_3 = "firing_final_shot";
	public const string SFX_drone_5_crystals = "your_pack_is_full";
	public const string SFX_drone_bomb = "watch_out";
	public const string SFX_drone_shock = "the_mechanix_is_about_to_use";
}
