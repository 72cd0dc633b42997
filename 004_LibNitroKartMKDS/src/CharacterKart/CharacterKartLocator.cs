namespace LibNitroKart.MKDS.CharacterKart
{
    public class CharacterKartLocator
    {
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
            return $"kart/{MKDSConst.CharacterDefinitions[charId]}/kart_{MKDSConst.KartDefinitions[kartId]}"; ;
        }
    }
}
