/*
 * Holds a fixed block of game data as one JSON text compiled into the program, so it can be read
 * without loading any file. The only member is a static string field, initialised once when the
 * type is first used and never changed after that. The JSON has a few header values and a set of
 * named arrays. Only the engram array has entries; the creature, spawner, crate, inventory, map
 * and mod arrays are empty. Nothing here parses the text, so any structure it relies on is only
 * enforced by whatever code reads the field.
 */
using System;

namespace ServerManagerTool.Utils
{
    /// <summary>
    /// A static class, so it is never instantiated and has no per-instance state. Callers reach the
    /// data only through the type name, as EmbeddedGameData.ZalritixGameDataJson. Because the class
    /// has no methods, it cannot check or convert the JSON. A mistake made while editing the text
    /// shows up only when the consuming code tries to deserialize it.
    /// </summary>
    public static class EmbeddedGameData
    {
        /// <summary>
        /// The @ makes this a verbatim literal, where a doubled quote stands for one quote
        /// character, so the source text ""Level"": 1 becomes "Level": 1 at run time. When editing,
        /// every quote inside the JSON must stay doubled, because a single quote ends the literal
        /// and the file no longer compiles. The value starts with a line break and indentation
        /// before the opening brace; JSON parsers skip that leading whitespace. Each engram entry
        /// pairs a ClassName with Level 1, Points 0, IsTekGram false and a Description and Mod in
        /// non-ASCII text, so the text must be read as Unicode. Adding an entry needs a comma
        /// between objects but none after the last one, or strict parsers reject the whole text.
        /// </summary>
        public static readonly string ZalritixGameDataJson = @"
        {
	""Application"": ""ark"",
	""Version"": ""1.1.1145"",
	""Created"": ""2019-08-07T00:00:00.0000000Z"",
	""Creatures"": [],
	""Engrams"": [
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_SPlusCraftingStation_C"",
      ""Description"": ""S +圆桌工作台"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_SmithyPlus_C"",
      ""Description"": ""S +铁匠台"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_MortarPestlePlus_C"",
      ""Description"": ""S +研磨器"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_ForgePlus_C"",
      ""Description"": ""S+ 精炼炉"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_FabricatorPlus_C"",
      ""Description"": ""S +机床"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_ChemBenchPlus_C"",
      ""Description"": ""S +化学工作台"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_IndustrialCooker_C"",
      ""Description"": ""S +工业大锅"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_IndustrialForgePlus_C"",
      ""Description"": ""S+ 工业熔炉"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_GrinderPlus_C"",
      ""Description"": ""S +工业研磨机"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_ReplicatorPlus_C"",
      ""Description"": ""S +泰克复制器"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_BeerBarrelPlus_C"",
      ""Description"": ""S +啤酒桶"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_CampfirePlus_C"",
      ""Description"": ""S +篝火"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_CompostBinPlus_C"",
      ""Description"": ""S +肥料箱"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_CookingPotPlus_C"",
      ""Description"": ""S +烹饪锅"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_FireplacePlus_C"",
      ""Description"": ""S +石头壁炉"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_PreservingBinPlus_C"",
      ""Description"": ""S +风干箱"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_DyeStation_C"",
      ""Description"": ""S+ 染坊"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_TekStove_C"",
      ""Description"": ""S +泰克烤箱"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_TekForge_C"",
      ""Description"": ""S +泰克熔炉"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_TekChemBench_C"",
      ""Description"": ""S +泰克实验台"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_TekCookingPot_C"",
      ""Description"": ""S + 泰克烹饪锅"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_TreeSapTapPlus_C"",
      ""Description"": ""S +树脂龙头"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_FeedingTroughPlus_C"",
      ""Description"": ""S +饲料槽"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_StandingTorchPlus_C"",
      ""Description"": ""S +立式火把"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_WallTorchPlus_C"",
      ""Description"": ""S +壁式火把"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_FridgePlus_C"",
      ""Description"": ""S +冰箱"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_AirConditionerPlus_C"",
      ""Description"": ""S +空调"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_TekForcefield_C"",
      ""Description"": ""S +泰克力场护盾"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_TeleporterPlus_C"",
      ""Description"": ""S +泰克传送盘（可调整范围）"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_TransmitterPlus_C"",
      ""Description"": ""S +泰克传送器"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_CloningChamberPlus_C"",
      ""Description"": ""S +克隆机"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_BeeHivePlus_C"",
      ""Description"": ""S +蜂巢"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_BedPlus_C"",
      ""Description"": ""S+ 床"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_BunkBedPlus_C"",
      ""Description"": ""S +双层床"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_TekTroughPlus_C"",
      ""Description"": ""S +泰克饲料槽"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItem_TekBuggy_C"",
      ""Description"": ""S +泰克车"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_SPlusTekLight_C"",
      ""Description"": ""S +泰克灯"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_GasCollectorTek_C"",
      ""Description"": ""S +泰克气体收集器"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_ChargeStation_C"",
      ""Description"": ""S +充电站"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_TekBedPlus_C"",
      ""Description"": ""S +泰克睡眠舱"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_LeashTek_C"",
      ""Description"": ""S +泰克电子项圈"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_TaxidermyPlus_Small_C"",
      ""Description"": ""S +小型标本底座"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_TaxidermyPlus_Medium_C"",
      ""Description"": ""S +中型标本底座"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_TaxidermyPlus_Large_C"",
      ""Description"": ""S +大型标本底座"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_TekBridgePlus_C"",
      ""Description"": ""S +泰克桥梁"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_FridgeTek_C"",
      ""Description"": ""S +泰克冰箱"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Gardener_C"",
      ""Description"": ""S +园丁（收集蔬菜水果并保鲜）"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_ItemCollector_C"",
      ""Description"": ""S +物品收集器（收集各种粪便）"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_MultiLamp_C"",
      ""Description"": ""S+ 无支架三头灯"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_SheepHerder_C"",
      ""Description"": ""S +牧羊人（剪羊毛的假人）"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Farmer_C"",
      ""Description"": ""S +民工（负责肥料收集分配）"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Hatchery_C"",
      ""Description"": ""S +孵化器（像鸟巢）"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_BlueprintMaker_C"",
      ""Description"": ""S +物品转换蓝图桌"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Converter_C"",
      ""Description"": ""S +转换桌（物品和蓝图转换为S+）"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_AnimalTender_C"",
      ""Description"": ""S +兔子恐龙产物收集器"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_HitchingPost_C"",
      ""Description"": ""S +拴龙桩"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Nanny_C"",
      ""Description"": ""S +保姆（喂食幼龙和留痕）"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_ElevatorCallButton_C"",
      ""Description"": ""S +电梯遥控开关"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_ChargeInjector_C"",
      ""Description"": ""S +电荷注入器（样子像飞机限制无名怪）"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_ElementCatalyzer_C"",
      ""Description"": ""S +畸变能量元素催化站"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Vivarium_C"",
      ""Description"": ""S +生态饲养器（储存恐龙而且能交配）"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_AutoCrafter_C"",
      ""Description"": ""S +泰克自动站"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Mannequin_C"",
      ""Description"": ""S +训练假人"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_PlanetShield_C"",
      ""Description"": ""S +陨石防护罩（抵挡陨石伤害）"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Incinerator_C"",
      ""Description"": ""S +焚化炉"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_RepairStation_C"",
      ""Description"": ""S +泰克修复站"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_ItemTranslocator_C"",
      ""Description"": ""S+ 泰克传货箱"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_DroneTerminal_C"",
      ""Description"": ""S +无人机终端"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_HitchingPost_Tek_C"",
      ""Description"": ""S +泰克拴龙桩"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_GachaGavager_C"",
      ""Description"": ""S +嘎查喂食盘（收集水晶提高心情）"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_CrystalCracker_C"",
      ""Description"": ""S+ 嘎查水晶开启器"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_GenomicsChamber_C"",
      ""Description"": ""S +变异器"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_AutoTurret_C"",
      ""Description"": ""S +自动炮塔"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_AutoTurretTek_C"",
      ""Description"": ""S +泰克炮塔"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemConsumable_AutoTurretPlant_Seed_C"",
      ""Description"": ""S+ X植物X种子"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemConsumable_AutoTurretPlant_Seed_CHEAT_C"",
      ""Description"": ""S+ X植物X种子 (作弊)"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_AutoTurret_Ballista_C"",
      ""Description"": ""S +投石机炮塔"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_AutoTurret_Cannon_C"",
      ""Description"": ""S +自动加农炮塔"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_AutoTurret_Flame_C"",
      ""Description"": ""S +喷火器炮塔"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_AutoTurret_Minigun_C"",
      ""Description"": ""S +机枪炮塔"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_AutoTurret_Rocket_C"",
      ""Description"": ""S +火箭炮塔"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_AutoTurret_Tranq_C"",
      ""Description"": ""S +麻醉箭炮塔"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_AutoTurret_Heavy_C"",
      ""Description"": ""S +重型炮塔"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItem_TransparencyCycler_C"",
      ""Description"": ""S +透明度调整枪"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItem_ModelSelector_C"",
      ""Description"": ""S +建筑模式调整枪"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItem_DemoGun_C"",
      ""Description"": ""S +建筑捡/拆枪"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItem_RepairGun_C"",
      ""Description"": ""S +建筑修复枪"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItem_TurretConfigurator_C"",
      ""Description"": ""S +自动炮塔调整枪"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItem_TransferGun_C"",
      ""Description"": ""S +物品转移枪"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItem_LightSetter_C"",
      ""Description"": ""S +电灯开关枪"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItem_PersonalTeleporter_C"",
      ""Description"": ""S +传送盘遥控器"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItem_VisibilityTool_C"",
      ""Description"": ""S +结构隐藏调整枪"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItem_EuthanasiaGun_C"",
      ""Description"": ""S +屠龙枪（仅驯服的龙有效）"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItem_UnderwaterTool_C"",
      ""Description"": ""S +水下建筑调整枪"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItem_PlusRemote_C"",
      ""Description"": ""S +远程开门枪"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItem_TransferTool_C"",
      ""Description"": ""S+ 物资转移分配遥控器"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItem_CommandTool_C"",
      ""Description"": ""S +恐龙指挥枪"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItem_SprayPainterPlus_C"",
      ""Description"": ""S +喷枪"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItem_InventoryAssistant_C"",
      ""Description"": ""S +物资整理遥控器"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItem_Pillarator_C"",
      ""Description"": ""S +动态柱子调整枪"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_StorageSmall_C"",
      ""Description"": ""S +小型木制储物箱"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_StorageLarge_C"",
      ""Description"": ""S +大型木制储物箱"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_StorageMetal_C"",
      ""Description"": ""S +小型金属保险箱"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_VaultPlus_C"",
      ""Description"": ""S +金属保险柜"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_VesselPlus_C"",
      ""Description"": ""S +陶土罐"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_BookshelfPlus_C"",
      ""Description"": ""S +金属书架"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_DedicatedStorageSP_C"",
      ""Description"": ""S +单物品储存箱"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_DedicatedStorage_Intake_C"",
      ""Description"": ""S +单物品储存转移柱"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_TekStorage_C"",
      ""Description"": ""S +泰克物品储存箱"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Foundation_Thatch_C"",
      ""Description"": ""S +茅草地基"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Foundation_Wood_C"",
      ""Description"": ""S +木头地基"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Foundation_Stone_C"",
      ""Description"": ""S +石头地基"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Foundation_Metal_C"",
      ""Description"": ""S +金属地基"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Foundation_Glass_C"",
      ""Description"": ""S +玻璃地基"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Foundation_Adobe_C"",
      ""Description"": ""S +黏土地基"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Foundation_Tek_C"",
      ""Description"": ""S +泰克地基"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_TriFoundation_WoodSP_C"",
      ""Description"": ""S +木头三角地基"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_TriFoundation_StoneSP_C"",
      ""Description"": ""S +石头三角地基"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_TriFoundation_MetalSP_C"",
      ""Description"": ""S +金属三角地基"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_TriFoundation_Glass_C"",
      ""Description"": ""S +玻璃三角地基"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_TriFoundation_AdobeSP_C"",
      ""Description"": ""S +黏土三角地基"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_TriFoundation_TekSP_C"",
      ""Description"": ""S +泰克三角地基"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Ceiling_Thatch_C"",
      ""Description"": ""S +茅草天花板"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Ceiling_Wood_C"",
      ""Description"": ""S +木头天花板"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Ceiling_Stone_C"",
      ""Description"": ""S +石头天花板"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Ceiling_Metal_C"",
      ""Description"": ""S +金属天花板"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Ceiling_Greenhouse_C"",
      ""Description"": ""S +温室天花板"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Ceiling_Glass_C"",
      ""Description"": ""S +玻璃天花板"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Ceiling_Adobe_C"",
      ""Description"": ""S +黏土天花板"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Ceiling_Tek_C"",
      ""Description"": ""S +泰克天花板"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Ceiling_TekGlass_C"",
      ""Description"": ""S +泰克玻璃天花板"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Ceiling_Repulser_C"",
      ""Description"": ""S +弹射板"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_TriCeiling_WoodSP_C"",
      ""Description"": ""S +木头三角天花板"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_TriCeiling_StoneSP_C"",
      ""Description"": ""S +石头三角天花板"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_TriCeiling_MetalSP_C"",
      ""Description"": ""S +金属三角天花板"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_TriCeiling_GreenhouseSP_C"",
      ""Description"": ""S +温室三角天花板"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_TriCeiling_Glass_C"",
      ""Description"": ""S +玻璃三角天花板"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_TriCeiling_AdobeSP_C"",
      ""Description"": ""S +黏土三角天花板"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_TriCeiling_TekSP_C"",
      ""Description"": ""S +泰克三角天花板"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Wall_Thatch_C"",
      ""Description"": ""S +茅草墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Wall_Wood_C"",
      ""Description"": ""S +木头墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Wall_Stone_C"",
      ""Description"": ""S +石头墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Wall_Metal_C"",
      ""Description"": ""S +金属墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Wall_Greenhouse_C"",
      ""Description"": ""S +温室墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Wall_Glass_C"",
      ""Description"": ""S +玻璃墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Wall_Adobe_C"",
      ""Description"": ""S +黏土墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Wall_Tek_C"",
      ""Description"": ""S +泰克墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Wall_Forcefield_C"",
      ""Description"": ""S +泰克力场墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Wall_TekGlass_C"",
      ""Description"": ""S +泰克玻璃墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_LargeWall_WoodSP_C"",
      ""Description"": ""S +木头高墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_LargeWall_StoneSP_C"",
      ""Description"": ""S +石头高墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_LargeWall_MetalSP_C"",
      ""Description"": ""S +金属高墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_LargeWall_Glass_C"",
      ""Description"": ""S +玻璃高墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_LargeWall_AdobeSP_C"",
      ""Description"": ""S +黏土高墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_LargeWall_TekSP_C"",
      ""Description"": ""S +泰克高墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_LargeWall_Forcefield_C"",
      ""Description"": ""S +泰克力场高墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_XLWall_Wood_C"",
      ""Description"": ""S +木头超高墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_XLWall_Stone_C"",
      ""Description"": ""S +石头超高墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_XLWall_Metal_C"",
      ""Description"": ""S +金属超高墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_XLWall_Glass_C"",
      ""Description"": ""S +玻璃超高墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_XLWall_Adobe_C"",
      ""Description"": ""S +黏土超高墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_XLWall_Tek_C"",
      ""Description"": ""S +泰克超高墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_XLWall_Forcefield_C"",
      ""Description"": ""S +泰克力场超高墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Hatchframe_Wood_C"",
      ""Description"": ""S +木头天窗框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Hatchframe_Stone_C"",
      ""Description"": ""S +石头天窗框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Hatchframe_Metal_C"",
      ""Description"": ""S +金属天窗框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Hatchframe_Glass_C"",
      ""Description"": ""S +玻璃天窗框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Hatchframe_Adobe_C"",
      ""Description"": ""S +黏土天窗框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Hatchframe_Tek_C"",
      ""Description"": ""S +泰克天窗框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Trapdoor_Wood_C"",
      ""Description"": ""S +木头天窗门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Trapdoor_Stone_C"",
      ""Description"": ""S +石头天窗门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Trapdoor_Metal_C"",
      ""Description"": ""S +金属天窗门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Trapdoor_Glass_C"",
      ""Description"": ""S +玻璃天窗门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Trapdoor_Adobe_C"",
      ""Description"": ""S +黏土天窗门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Trapdoor_Tek_C"",
      ""Description"": ""S +泰克天窗门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_LargeHatchframe_Stone_C"",
      ""Description"": ""S +石头巨型天窗框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_LargeHatchframe_Metal_C"",
      ""Description"": ""S +金属巨型天窗框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_LargeHatchframe_Adobe_C"",
      ""Description"": ""S +黏土巨型天窗框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_LargeHatchframe_Tek_C"",
      ""Description"": ""S +泰克巨型天窗框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_LargeHatchframeSloped_Stone_C"",
      ""Description"": ""S +斜石头巨型天窗框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_LargeHatchframeSloped_Metal_C"",
      ""Description"": ""S +斜金属巨型天窗框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_LargeHatchframeSloped_Adobe_C"",
      ""Description"": ""S +斜黏土巨型天窗框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_LargeHatchframeSloped_Tek_C"",
      ""Description"": ""S +斜泰克巨型天窗框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_LargeTrapdoor_Stone_C"",
      ""Description"": ""S +石头巨型天窗门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_LargeTrapdoor_Metal_C"",
      ""Description"": ""S +金属巨型天窗门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_LargeTrapdoor_Glass_C"",
      ""Description"": ""S +玻璃巨型天窗门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_LargeTrapdoor_Adobe_C"",
      ""Description"": ""S +黏土巨型天窗门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_LargeTrapdoor_Tek_C"",
      ""Description"": ""S +泰克巨型天窗门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_XLHatchframe_Stone_C"",
      ""Description"": ""S +石头巨兽天窗框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_XLHatchframe_Metal_C"",
      ""Description"": ""S +金属巨兽天窗框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_XLHatchframe_Adobe_C"",
      ""Description"": ""S +黏土巨兽天窗框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_XLHatchframe_Tek_C"",
      ""Description"": ""S +泰克巨兽天窗框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_XLHatchframeSloped_Stone_C"",
      ""Description"": ""S +斜石头巨兽天窗框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_XLHatchframeSloped_Metal_C"",
      ""Description"": ""S +斜金属巨兽天窗框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_XLHatchframeSloped_Adobe_C"",
      ""Description"": ""S +斜黏土巨兽天窗框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_XLHatchframeSloped_Tek_C"",
      ""Description"": ""S +斜泰克巨兽天窗框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_XLTrapdoor_Stone_C"",
      ""Description"": ""S +石头巨兽天窗门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_XLTrapdoor_Metal_C"",
      ""Description"": ""S +金属巨兽天窗门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_XLTrapdoor_Glass_C"",
      ""Description"": ""S +玻璃巨兽天窗门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_XLTrapdoor_Adobe_C"",
      ""Description"": ""S +黏土巨兽天窗门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_XLTrapdoor_Tek_C"",
      ""Description"": ""S +泰克巨兽天窗门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_WindowWall_Wood_C"",
      ""Description"": ""S +木头窗框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_WindowWall_Stone_C"",
      ""Description"": ""S +石头窗框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_WindowWall_Metal_C"",
      ""Description"": ""S +金属窗框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_WindowWall_Adobe_C"",
      ""Description"": ""S +黏土窗框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_WindowWall_Tek_C"",
      ""Description"": ""S +泰克窗框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Window_Wood_C"",
      ""Description"": ""S +木头窗门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Window_Stone_C"",
      ""Description"": ""S +石头窗门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Window_Metal_C"",
      ""Description"": ""S +金属窗门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Window_Greenhouse_C"",
      ""Description"": ""S +温室窗门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Window_Glass_C"",
      ""Description"": ""S +玻璃窗门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Window_Adobe_C"",
      ""Description"": ""S +黏土窗门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Window_Tek_C"",
      ""Description"": ""S +泰克窗门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Ramp_WoodSP_C"",
      ""Description"": ""S +木头斜坡"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Ramp_StoneSP_C"",
      ""Description"": ""S +石头斜坡"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Ramp_MetalSP_C"",
      ""Description"": ""S +金属斜坡"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Ramp_Glass_C"",
      ""Description"": ""S +玻璃斜坡"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Ramp_AdobeSP_C"",
      ""Description"": ""S +黏土斜坡"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Ramp_TekSP_C"",
      ""Description"": ""S +泰克斜坡"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Railing_Wood_C"",
      ""Description"": ""S +木头栏杆"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Railing_Stone_C"",
      ""Description"": ""S +石头栏杆"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Railing_Metal_C"",
      ""Description"": ""S +金属栏杆"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Railing_Glass_C"",
      ""Description"": ""S +玻璃栏杆"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Railing_Adobe_C"",
      ""Description"": ""S +黏土栏杆"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Railing_Tek_C"",
      ""Description"": ""S +泰克栏杆"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_FenceFoundation_Wood_C"",
      ""Description"": ""S +木头栅栏地基"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_FenceFoundation_Stone_C"",
      ""Description"": ""S +石头栅栏地基"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_FenceFoundation_Metal_C"",
      ""Description"": ""S +金属栅栏地基"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_FenceFoundation_Adobe_C"",
      ""Description"": ""S +黏土栅栏地基"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_FenceFoundation_Tek_C"",
      ""Description"": ""S +泰克栅栏地基"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_FenceSupport_WoodSP_C"",
      ""Description"": ""S +木头栅栏支柱"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_FenceSupport_StoneSP_C"",
      ""Description"": ""S +石头栅栏支柱"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_FenceSupport_MetalSP_C"",
      ""Description"": ""S +金属栅栏支柱"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_FenceSupport_AdobeSP_C"",
      ""Description"": ""S +黏土栅栏支柱"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_FenceSupport_TekSP_C"",
      ""Description"": ""S +泰克栅栏支柱"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_SpikeWall_Wood_C"",
      ""Description"": ""S +木头拒马"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_SpikeWall_Metal_C"",
      ""Description"": ""S +金属拒马"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_SlopedWall_Thatch_Left_C"",
      ""Description"": ""S +茅草左斜墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_SlopedWall_Wood_Left_C"",
      ""Description"": ""S +木头左斜墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_SlopedWall_Stone_Left_C"",
      ""Description"": ""S +石头左斜墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_SlopedWall_Metal_Left_C"",
      ""Description"": ""S +金属左斜墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_SlopedWall_Glass_Left_C"",
      ""Description"": ""S +玻璃左斜墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_SlopedWall_Greenhouse_Left_C"",
      ""Description"": ""S +温室左斜墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_SlopedWall_Adobe_Left_C"",
      ""Description"": ""S +黏土左斜墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_SlopedWall_Tek_Left_C"",
      ""Description"": ""S +泰克左斜墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_SlopedWall_Thatch_Right_C"",
      ""Description"": ""S +茅草右斜墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_SlopedWall_Wood_Right_C"",
      ""Description"": ""S +木头右斜墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_SlopedWall_Stone_Right_C"",
      ""Description"": ""S +石头右斜墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_SlopedWall_Metal_Right_C"",
      ""Description"": ""S +金属右斜墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_SlopedWall_Glass_Right_C"",
      ""Description"": ""S +玻璃右斜墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_SlopedWall_Greenhouse_Right_C"",
      ""Description"": ""S +温室右斜墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_SlopedWall_Adobe_Right_C"",
      ""Description"": ""S +黏土右斜墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_SlopedWall_Tek_Right_C"",
      ""Description"": ""S +泰克右斜墙"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Roof_Thatch_C"",
      ""Description"": ""S +茅草斜屋顶"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Roof_Wood_C"",
      ""Description"": ""S +木头斜屋顶"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Roof_Stone_C"",
      ""Description"": ""S +石头斜屋顶"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Roof_Metal_C"",
      ""Description"": ""S +金属斜屋顶"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Roof_Glass_C"",
      ""Description"": ""S +玻璃斜屋顶"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Roof_Greenhouse_C"",
      ""Description"": ""S +温室斜屋顶"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Roof_Adobe_C"",
      ""Description"": ""S +黏土斜屋顶"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Roof_Tek_C"",
      ""Description"": ""S +泰克斜屋顶"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Roof_TekGlass_C"",
      ""Description"": ""S +泰克玻璃屋顶"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_TriRoof_WoodSP_C"",
      ""Description"": ""S +木头斜三角屋顶"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_TriRoof_StoneSP_C"",
      ""Description"": ""S +石头斜三角屋顶"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_TriRoof_MetalSP_C"",
      ""Description"": ""S +金属斜三角屋顶"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_TriRoof_GreenhouseSP_C"",
      ""Description"": ""S +温室斜三角屋顶"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_TriRoof_Glass_C"",
      ""Description"": ""S +玻璃斜三角屋顶"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_TriRoof_AdobeSP_C"",
      ""Description"": ""S +黏土斜三角屋顶"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_TriRoof_TekSP_C"",
      ""Description"": ""S +泰克斜三角屋顶"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Catwalk_Wood_C"",
      ""Description"": ""S +木头栈桥"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Catwalk_Metal_C"",
      ""Description"": ""S +金属栈桥"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Catwalk_Glass_C"",
      ""Description"": ""S +玻璃栈桥"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Catwalk_Tek_C"",
      ""Description"": ""S +泰克栈桥"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Doorframe_Thatch_C"",
      ""Description"": ""S +茅草门框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Doorframe_Wood_C"",
      ""Description"": ""S +木头门框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Doorframe_Stone_C"",
      ""Description"": ""S +石头门框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Doorframe_Metal_C"",
      ""Description"": ""S +金属门框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Doorframe_Greenhouse_C"",
      ""Description"": ""S +温室门框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Doorframe_Glass_C"",
      ""Description"": ""S +玻璃门框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Doorframe_Adobe_C"",
      ""Description"": ""S +黏土门框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Doorframe_Tek_C"",
      ""Description"": ""S +泰克门框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Door_Thatch_C"",
      ""Description"": ""S +茅草门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Door_Wood_C"",
      ""Description"": ""S +木头门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Door_Stone_C"",
      ""Description"": ""S +石头门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Door_Metal_C"",
      ""Description"": ""S +金属门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Door_Greenhouse_C"",
      ""Description"": ""S +温室门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Door_Glass_C"",
      ""Description"": ""S +玻璃门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Door_Adobe_C"",
      ""Description"": ""S +黏土门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Door_Tek_C"",
      ""Description"": ""S +泰克门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_DoubleDoorframe_WoodSP_C"",
      ""Description"": ""S +木头双扇门框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_DoubleDoorframe_StoneSP_C"",
      ""Description"": ""S +石头双扇门框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_DoubleDoorframe_MetalSP_C"",
      ""Description"": ""S +金属双扇门框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_DoubleDoorframe_GreenhouseSP_C"",
      ""Description"": ""S +温室双扇门框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_DoubleDoorframe_Glass_C"",
      ""Description"": ""S +玻璃双扇门框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_DoubleDoorframe_AdobeSP_C"",
      ""Description"": ""S +黏土双扇门框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_DoubleDoorframe_TekSP_C"",
      ""Description"": ""S +泰克双扇门框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_DoubleDoor_WoodSP_C"",
      ""Description"": ""S +木头双扇门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_DoubleDoor_StoneSP_C"",
      ""Description"": ""S +石头双扇门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_DoubleDoor_MetalSP_C"",
      ""Description"": ""S +金属双扇门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_DoubleDoor_GreenhouseSP_C"",
      ""Description"": ""S +温室双扇门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_DoubleDoor_Glass_C"",
      ""Description"": ""S +玻璃双扇门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_DoubleDoor_AdobeSP_C"",
      ""Description"": ""S +黏土双扇门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_DoubleDoor_TekSP_C"",
      ""Description"": ""S +泰克双扇门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Gateway_Wood_C"",
      ""Description"": ""S +木头恐龙门框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Gateway_Stone_C"",
      ""Description"": ""S +石头恐龙门框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Gateway_Metal_C"",
      ""Description"": ""S +金属恐龙门框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Gateway_Adobe_C"",
      ""Description"": ""S +黏土恐龙门框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Gateway_Tek_C"",
      ""Description"": ""S +泰克恐龙门框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Gateway_Dynamic_C"",
      ""Description"": ""S +动态恐龙门框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Gate_Wood_C"",
      ""Description"": ""S +木头恐龙门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Gate_Stone_C"",
      ""Description"": ""S +石头恐龙门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Gate_Metal_C"",
      ""Description"": ""S +金属恐龙门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Gate_Glass_C"",
      ""Description"": ""S +玻璃恐龙门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Gate_Adobe_C"",
      ""Description"": ""S +黏土恐龙门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Gate_Tek_C"",
      ""Description"": ""S +泰克恐龙门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Gate_Dynamic_C"",
      ""Description"": ""S +动态恐龙门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_LargeGateway_Stone_C"",
      ""Description"": ""S +石头巨兽恐龙门框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_LargeGateway_Metal_C"",
      ""Description"": ""S +金属巨兽恐龙门框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_LargeGateway_Adobe_C"",
      ""Description"": ""S +黏土巨兽恐龙门框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_LargeGateway_Tek_C"",
      ""Description"": ""S +泰克巨兽恐龙门框"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_LargeGate_Stone_C"",
      ""Description"": ""S +石头巨兽恐龙门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_LargeGate_Metal_C"",
      ""Description"": ""S +金属巨兽恐龙门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_LargeGate_Glass_C"",
      ""Description"": ""S +玻璃巨兽恐龙门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_LargeGate_Adobe_C"",
      ""Description"": ""S +黏土巨兽恐龙门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_LargeGate_Tek_C"",
      ""Description"": ""S +泰克巨兽恐龙门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Ladder_Wood_C"",
      ""Description"": ""S +木头梯子"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Ladder_Rope_C"",
      ""Description"": ""S +绳梯"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Ladder_Metal_C"",
      ""Description"": ""S +金属梯子"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Ladder_Adobe_C"",
      ""Description"": ""S +黏土梯子"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Ladder_Tek_C"",
      ""Description"": ""S +泰克梯子"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Staircase_Wood_C"",
      ""Description"": ""S +旋转木头梯子"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Staircase_Stone_C"",
      ""Description"": ""S +旋转石头梯子"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Staircase_Metal_C"",
      ""Description"": ""S +旋转金属梯子"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Staircase_Adobe_C"",
      ""Description"": ""S +旋转黏土梯子"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Staircase_Glass_C"",
      ""Description"": ""S +旋转玻璃梯子"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Staircase_Tek_C"",
      ""Description"": ""S +旋转泰克梯子"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_SmallPillar_Wood_C"",
      ""Description"": ""S +木头小型柱子"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_SmallPillar_Stone_C"",
      ""Description"": ""S +石头小型柱子"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_SmallPillar_Metal_C"",
      ""Description"": ""S +金属小型柱子"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_SmallPillar_Adobe_C"",
      ""Description"": ""S +黏土小型柱子"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_SmallPillar_Tek_C"",
      ""Description"": ""S +泰克小型柱子"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_MediumPillar_Wood_C"",
      ""Description"": ""S +木头中型柱子"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_MediumPillar_Stone_C"",
      ""Description"": ""S +石头中型柱子"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_MediumPillar_Metal_C"",
      ""Description"": ""S +金属中型柱子"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_MediumPillar_Adobe_C"",
      ""Description"": ""S +黏土中型柱子"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_MediumPillar_Tek_C"",
      ""Description"": ""S +泰克中型柱子"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_LargePillar_Wood_C"",
      ""Description"": ""S +木头大型柱子"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_LargePillar_Stone_C"",
      ""Description"": ""S +石头大型柱子"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_LargePillar_Metal_C"",
      ""Description"": ""S +金属大型柱子"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_LargePillar_Adobe_C"",
      ""Description"": ""S +黏土大型柱子"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_LargePillar_Tek_C"",
      ""Description"": ""S +泰克大型柱子"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_DynamicPillar_Wood_C"",
      ""Description"": ""S +木头动态柱子"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_DynamicPillar_Stone_C"",
      ""Description"": ""S +石头动态柱子"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_DynamicPillar_Metal_C"",
      ""Description"": ""S +金属动态柱子"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_DynamicPillar_Adobe_C"",
      ""Description"": ""S +黏土动态柱子"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_DynamicPillar_Tek_C"",
      ""Description"": ""S +泰克动态柱子"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_CropPlotPlus_Small_C"",
      ""Description"": ""S+小型耕地"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_CropPlotPlus_Medium_C"",
      ""Description"": ""S +中型耕地"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_CropPlotPlus_Large_C"",
      ""Description"": ""S +大型耕地"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_CropPlotPlus_SeamlessSquare_C"",
      ""Description"": ""S +正方形大型无缝耕地"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_CropPlotPlus_SeamlessTriangle_C"",
      ""Description"": ""S +三角形大型无缝耕地"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_PipeHorizontal_Stone_C"",
      ""Description"": ""S +石头平行水管"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_PipeIncline_Stone_C"",
      ""Description"": ""S +石头倾斜水管"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_PipeIntake_Stone_C"",
      ""Description"": ""S +石头引水管"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_PipeIntersection_Stone_C"",
      ""Description"": ""S +石头十字水管"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_WaterTap_Stone_C"",
      ""Description"": ""S +石头水龙头"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_PipeVertical_Stone_C"",
      ""Description"": ""S +石头垂直水管"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_PipeFlex_StoneSP_C"",
      ""Description"": ""S +石头三向水管"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_PipeHorizontal_Metal_C"",
      ""Description"": ""S +金属平行水管"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_PipeIncline_Metal_C"",
      ""Description"": ""S +金属倾斜水管"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_PipeIntake_Metal_C"",
      ""Description"": ""S +金属引水管"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_PipeIntersection_Metal_C"",
      ""Description"": ""S +金属十字水管"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_WaterTap_Metal_C"",
      ""Description"": ""S +金属水龙头"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_PipeVertical_Metal_C"",
      ""Description"": ""S +金属垂直水管"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_PipeFlex_MetalSP_C"",
      ""Description"": ""S +金属三向水管"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_InternalPipe_Square_C"",
      ""Description"": ""S +天花板内水管"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_InternalPipe_Wall_C"",
      ""Description"": ""S +墙内水管"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_InternalPipe_Triangle_C"",
      ""Description"": ""S +三角天花板内水管"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_InternalPipe_Pillar_C"",
      ""Description"": ""S +柱子内水管"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_WaterTank_Stone_C"",
      ""Description"": ""S +石头蓄水箱"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_WaterTank_Metal_C"",
      ""Description"": ""S +金属蓄水箱"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Wire_Horizontal_C"",
      ""Description"": ""S +水平电线"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Wire_Incline_C"",
      ""Description"": ""S +倾斜电线"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Wire_Intersection_C"",
      ""Description"": ""S +十字电线"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Wire_Vertical_C"",
      ""Description"": ""S +垂直电线"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Wire_FlexSP_C"",
      ""Description"": ""S +三向电线"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_InternalWire_Square_C"",
      ""Description"": ""S +天花板内电线"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_InternalWire_Wall_C"",
      ""Description"": ""S +墙内电线"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_InternalWire_Triangle_C"",
      ""Description"": ""S +三角天花板内电线"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_InternalWire_Pillar_C"",
      ""Description"": ""S +柱子内电线"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Generator_C"",
      ""Description"": ""S +发电机"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_WindTurbinePlus_C"",
      ""Description"": ""S +风力发电机"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_GeneratorTek_C"",
      ""Description"": ""S + 泰克发电机"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_ElectricalOutlet_C"",
      ""Description"": ""S +电源插座"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_ElevatorTrack_Metal_C"",
      ""Description"": ""S +电梯轨道"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_ElevatorPlatform_Small_C"",
      ""Description"": ""S +小型电梯"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_ElevatorPlatform_Medium_C"",
      ""Description"": ""S +中型电梯"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_ElevatorPlatform_Large_C"",
      ""Description"": ""S +大型电梯"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Ceiling_TekElevator_C"",
      ""Description"": ""S +泰克电梯"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_TriCeiling_TekElevator_C"",
      ""Description"": ""S +泰克三角电梯"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Underwater_Cube_C"",
      ""Description"": ""S +泰克密封舱"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Underwater_Moonpool_C"",
      ""Description"": ""S +泰克月池舱"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Trapdoor_Moonpool_C"",
      ""Description"": ""S +泰克水下天花板"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Underwater_Cube_Sloped_C"",
      ""Description"": ""S +泰克倾斜密封舱"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Door_Underwater_C"",
      ""Description"": ""S +泰克真空隔离门"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Ocean_Square_Wood_C"",
      ""Description"": ""S+木质海洋平台"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Ocean_Square_Metal_C"",
      ""Description"": ""S+金属海洋平台"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Cliff_Circle_Wood_C"",
      ""Description"": ""S+木崖平台"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Cliff_Circle_Stone_C"",
      ""Description"": ""S+石崖平台"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Cliff_Circle_Metal_C"",
      ""Description"": ""S+金属悬崖平台"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Cliff_Circle_Glass_C"",
      ""Description"": ""S+玻璃悬崖平台"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Tree_Circle_Wood_C"",
      ""Description"": ""S+木树平台"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Tree_Circle_Stone_C"",
      ""Description"": ""S+石树平台"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Tree_Circle_Glass_C"",
      ""Description"": ""S+玻璃树平台"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Tree_Circle_Metal_C"",
      ""Description"": ""S+金属树平台"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Tree_Circle_Tek_C"",
      ""Description"": ""S+泰克树平台"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Tree_Wedge_Full_Metal_C"",
      ""Description"": ""S+金属平台楔"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Tree_Wedge_Full_Wood_C"",
      ""Description"": ""S+木平台楔"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Tree_Wedge_Full_Glass_C"",
      ""Description"": ""S+玻璃平台楔"",
      ""Mod"": ""S+模组""
    },
    {
      ""Level"": 1,
      ""Points"": 0,
      ""IsTekGram"": false,
      ""ClassName"": ""PrimalItemStructure_Tree_Wedge_Full_Tek_C"",
      ""Description"": ""S+泰克平台楔"",
      ""Mod"": ""S+模组""
    }
  ],
	""MapSpawners"": [],
	""SupplyCrates"": [],
	""Inventories"": [],
	""GameMaps"": [],
	""Mods"": []
}";

    }
}
