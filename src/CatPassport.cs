using UnityEngine;

/// <summary>
/// The joke passport printed on a cat's photo: a nickname that suits the cat's gender and a hobby,
/// both drawn at random from the "Customization" texts ("passport.nickname.N", "passport.hobby.N").
/// Nickname ids 1 to 10 are for tomcats, 11 to 20 for she-cats.
/// </summary>
public static class CatPassport
{
    private const int MALE_NICKNAMES_COUNT = 10;
    private const int FEMALE_NICKNAMES_COUNT = 10;
    private const int HOBBIES_COUNT = 10;

    public static int GetRandomNicknameId(CatGender gender)
    {
        if (gender == CatGender.Female)
        {
            return Random.Range(MALE_NICKNAMES_COUNT + 1, MALE_NICKNAMES_COUNT + FEMALE_NICKNAMES_COUNT + 1);
        }

        return Random.Range(1, MALE_NICKNAMES_COUNT + 1);
    }

    public static int GetRandomHobbyId()
    {
        return Random.Range(1, HOBBIES_COUNT + 1);
    }

    public static string GetLocalizedNicknameText(int id)
    {
        return Language.Get("passport.nickname." + id, "Customization");
    }

    public static string GetLocalizedHobbyText(int id)
    {
        return Language.Get("passport.hobby." + id, "Customization");
    }
}
