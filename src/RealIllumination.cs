/*
 * Keeps one list of lighting backends and passes each call on to those that are available and
 * switched on. The list is built by reflection on first use. Each concrete class in this assembly
 * that implements IRealIlluminationImpl and has a parameterless constructor is created, woken, and
 * switched on if available and not turned off in its saved preference. The last computer and key
 * categories are stored so that a backend switched on later catches up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Room/keyboard lighting through the device SDK wrappers (IRealIlluminationImpl) the game holds;
// without a wrapper or a device, nothing is available and nothing lights.
public static class RealIllumination
{
    public enum ID
    {
        RazerChroma,
        AsusAura
    }

    private static List<IRealIlluminationImpl> s_impls;
    private static ComputerSim s_computer;
    private static string[] s_keyCategories = { "Default" };

    private static List<IRealIlluminationImpl> Impls
    {
        get
        {
            if (s_impls == null)
            {
                s_impls = typeof(RealIllumination).Assembly.GetTypes()
                    .Where(t => typeof(IRealIlluminationImpl).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                    .Select(t => (IRealIlluminationImpl)Activator.CreateInstance(t)).ToList();
                foreach (IRealIlluminationImpl impl in s_impls)
                {
                    impl.OnAwake();
                    // The preference key is "RealIllumination" plus the enum name, e.g.
                    // RealIlluminationAsusAura; a missing key defaults to 1, so backends start on.
                    impl.SetActive(impl.IsAvailable() && PlayerPrefs.GetInt(Pref(impl.GetID()), 1) != 0);
                }
            }
            return s_impls;
        }
    }

    private static IEnumerable<IRealIlluminationImpl> Active { get { return Impls.Where(x => x.IsAvailable() && x.IsActive()); } }

    private static string Pref(ID _id)
    {
        return "RealIllumination" + _id;
    }

    public static bool IsAvailable(ID _id)
    {
        return Impls.Any(x => x.GetID() == _id && x.IsAvailable());
    }

    public static bool IsActive()
    {
        return Active.Any();
    }

    public static void SetActive(ID _id, bool _active)
    {
        // The preference is saved even when no backend with this id is available, and it is read
        // when the list is first built.
        PlayerPrefs.SetInt(Pref(_id), _active ? 1 : 0);
        foreach (IRealIlluminationImpl impl in Impls.Where(x => x.GetID() == _id && x.IsAvailable()))
        {
            impl.SetActive(_active);
            if (_active)
            {
                // A backend being switched on is given the stored categories and computer, and the
                // computer is null after HideComputer.
                impl.ShowKeyCategories(s_keyCategories);
                impl.ShowComputer(s_computer);
            }
        }
    }

    public static void ShowComputer(ComputerSim _sim)
    {
        s_computer = _sim;
        foreach (IRealIlluminationImpl impl in Active)
        {
            impl.ShowComputer(_sim);
        }
    }

    public static void HideComputer()
    {
        ShowComputer(null);
    }

    public static void ShowKeyCategories(params string[] _categories)
    {
        s_keyCategories = _categories;
        foreach (IRealIlluminationImpl impl in Active)
        {
            impl.ShowKeyCategories(_categories);
        }
    }
}
