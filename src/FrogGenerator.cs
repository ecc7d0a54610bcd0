/*
 * Builds random data for a visiting frog. GenerateFrog puts a new VisitFrogData into the shared
 * frogData field, then fills it in a fixed order: name, then level and evolution, then looks,
 * environment items and needs, which all read the level set before them, and weather last. Each
 * call replaces frogData, so an object returned earlier is not changed by later calls.
 */
using System.Collections.Generic;
using UnityEngine;

public class FrogGenerator
{
    private VisitFrogData frogData;
    private string[] names = new string[] { "Froggy", "Horst", "Stanley", "Hugo", "Pupsi", string.Empty };

    public VisitFrogData GenerateFrog(bool defaultWeather)
    {
        frogData = new VisitFrogData();
        GenerateFrogName();
        GenerateFrogLevel();
        GenerateFrogCustomizations();
        GenerateEnvCustomizations();
        GenerateFrogNeeds();
        GenerateFrogWeather(defaultWeather);
        return frogData;
    }

    private void GenerateFrogName()
    {
        // The int overload of Random.Range excludes its upper bound, so any of the six entries can
        // be picked, the empty string included.
        int nameIndex = Random.Range(0, names.Length);
        frogData.Name = names[nameIndex];
    }

    private void GenerateFrogLevel()
    {
        // The +1 is needed because the int upper bound is exclusive; without it GetMaxLevel itself
        // could never be drawn.
        frogData.Level = Random.Range(8, LevelController.Instance.GetMaxLevel() + 1);
        // Gives an Evolution value cast from 1, 2 or 3.
        frogData.Evolution = (Evolution)Random.Range(1, 4);
    }

    private void GenerateFrogCustomizations()
    {
        int level = frogData.Level;
        VisitFrogCustomizations newCustomization = new VisitFrogCustomizations();
        newCustomization.BodyColorID = ItemController.Instance.GetRandomItemForLevelAndCategory(ItemCategory.CustomizeColor, level, true);
        newCustomization.EyeColorID = ItemController.Instance.GetRandomItemForLevelAndCategory(ItemCategory.CustomizeEyeColor, level, true);
        newCustomization.SuitID = ItemController.Instance.GetRandomItemForLevelAndCategory(ItemCategory.CustomizeSuits, level, true);
        Item suite = ItemController.Instance.GetItemByID(newCustomization.SuitID);
        // A suit whose cloth type is TextureMesh is flagged as special.
        if (suite.ClothItem.ClothType == ClothType.TextureMesh)
        {
            newCustomization.IsSpecialSuite = true;
        }
        newCustomization.GlassesID = ItemController.Instance.GetRandomItemForLevelAndCategory(ItemCategory.Glasses, level, true);
        newCustomization.HatID = ItemController.Instance.GetRandomItemForLevelAndCategory(ItemCategory.Hat, level, true);
        frogData.FrogCustomizations = newCustomization;
    }

    private void GenerateEnvCustomizations()
    {
        int level = frogData.Level;
        VistFrogEnvironment newEnvix = new VistFrogEnvironment();
        Dictionary<int, int> customId = new Dictionary<int, int>();
        List<EnvironmentCustomizationSlot> slots = EnvironmentCustomizationController.Instance.GetCustomizationSlots();
        int newId = 0;
        foreach (EnvironmentCustomizationSlot slot in slots)
        {
            int whileCatch = 0;
            do
            {
                // Each attempt flips a coin between middle and big items. The loop redraws while
                // the ID is already used by an earlier slot, with at most 100 tries.
                newId = ItemController.Instance.GetRandomItemForLevelAndCategory(Random.value > 0.5f ? ItemCategory.MiddleEnvCustomization : ItemCategory.BigEnvCustomization, level, true);
                whileCatch++;
            }
            while (customId.ContainsValue(newId) && whileCatch < 100);
            // When all 100 tries collide, the slot gets the fixed ID 22000.
            if (whileCatch >= 100)
            {
                customId.Add(slot.SlotID, 22000);
            }
            else
            {
                customId.Add(slot.SlotID, newId);
            }
        }
        newEnvix.EnvCustomizations = customId;
        frogData.EnvCustomizations = newEnvix;
    }

    private void GenerateFrogNeeds()
    {
        int level = frogData.Level;
        VisitFrogNeeds newNeeds = new VisitFrogNeeds();
        // At level 8: 0.860791 × e^(0.224118 × 8) ≈ 5.171, times 10 ≈ 51.71, floored to 51. The
        // cap is 1250.
        float maxFun = Mathf.FloorToInt(Mathf.Min (1250f, 10f * (0.860791f * Mathf.Exp(0.224118f * level))));
        newNeeds.Fun = Random.Range(0.0f, maxFun);
        // At level 8 this gives 20 + 2 × 7 = 34.
        float maxHunger = 20 + 2 * (level-1);
        newNeeds.Hunger = Random.Range(0.0f, maxHunger);
        // The int overload gives 0 to 99.
        newNeeds.Hygiene = Random.Range(0, 100);
        frogData.FrogNeeds = newNeeds;
    }

    private void GenerateFrogWeather(bool defaultWeather)
    {
        Weather weather = WeatherSystem.Instance.Weather;
        Weather newWeather = new Weather();
        // Default weather ignores the live weather. Otherwise the event weather is created from
        // WeatherSystem's current weather.
        newWeather.CurrentWeather = defaultWeather ? EventWeatherCreator.CreateDefaultWeather() : EventWeatherCreator.CreateEventWeather(weather.CurrentWeather);
        newWeather.GpsData = GPSData.RandomGPSData();
        frogData.FrogWeather = newWeather;
    }
}
