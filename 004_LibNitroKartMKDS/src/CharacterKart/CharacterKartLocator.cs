namespace LibNitroKart.MKDS.CharacterKart
{
    public class CharacterKartLocator
    {
        public static string GetPlayerCharacterPath(int charId)
        {
            return $"character/{MKDSConst.CharacterDefinitions[charId]}/{MKDSConst.PlayerModelDefinitions[charId]}";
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
