namespace LibNitroKart.MKDS.CharacterKart
{
    public class CharacterKartLocator
    {
        public const string KartModelMenuArchive = "/data/KartModelMenu.carc";
        public const string KartModelMainAArchive = "/data/KartModelMainA.carc";
        public const string KartModelMainBArchive = "/data/KartModelMainB.carc";

        /// <summary>
        /// The kart files the character kart editor reads, as (archive, name inside it). Only
        /// kartAIparam.bin in KartModelMainA.carc is named by the code (the course loader); these
        /// names follow it: each class's name with a lower-case first letter. The menu's files go in
        /// the menu archive, the offsets beside the tire models there that they name, and the race's
        /// physical parameters beside kartAIparam.bin. Not checked against a game image.
        /// </summary>
        public static readonly (string Archive, string Name)
            KartOffsetDataFile = (KartModelMenuArchive, "kartOffsetData.bin"),
            KartMenuParamFile = (KartModelMenuArchive, "kartMenuParam.bin"),
            CharMenuParamFile = (KartModelMenuArchive, "charMenuParam.bin"),
            KartAppearFile = (KartModelMenuArchive, "kartAppear.bin"),
            KartPhysicalParamFile = (KartModelMainAArchive, "kartPhysicalParam.bin"),
            CharPhysicalParamFile = (KartModelMainAArchive, "charPhysicalParam.bin");

        public static string GetPlayerCharacterPath(int charId)
        {
            return $"character/{MKDSConst.CharacterDefinitions[charId]}/{MKDSConst.PlayerModelDefinitions[charId]}";
        }

        /// <summary>
        /// The computer-driven character's model, named like the player model with the "E_"
        /// (enemy) prefix in place of "P_", such as character/mario/E_MR. The prefix follows the
        /// player path's pattern and was not checked against a game image.
        /// </summary>
        public static string GetCpuCharacterPath(int charId)
        {
            return $"character/{MKDSConst.CharacterDefinitions[charId]}/E_{MKDSConst.PlayerModelDefinitions[charId].Substring(2)}";
        }

        public static string GetKartPath(int kartId)
        {
            // Three karts per character; e.g. kart 7 belongs to character 2.
            int charId = kartId / 3;
            switch (kartId % 3)
            {
                // The first kart of each group uses character 0's folder, not the owning
                // character's.
                case 0:
                    return $"kart/{MKDSConst.CharacterDefinitions[0]}/kart_{MKDSConst.KartDefinitions[kartId]}";
            }
            return $"kart/{MKDSConst.CharacterDefinitions[charId]}/kart_{MKDSConst.KartDefinitions[kartId]}";
        }
    }
}
