/*
 * Keeps a fixed catalog of promoted apps and hands out either a random entry or one of three fixed
 * promotions, each as an Ad carrying an image file name and, in Url, an app package identifier.
 * GetRndAd compares that identifier with the running app's package name so the current app is left
 * out of its own rotation.
 */
using System;
using System.Collections.Generic;
using Android.App;

namespace Ads
{
    public class Source
    {
        /// <summary>
        /// A shared, mutable static list, built once. Each Url here is distinct, which is what lets
        /// GetRndAd's filter remove at most one entry.
        /// </summary>
        public static List<Ad> AdsTryApps = new List<Ad> {
            new Ad {Name="Nomolos", ImageName="TryNomolos.png", Url= "com.g.Nomolos"},
            new Ad {Name="Mag33", ImageName="TryMag33.png", Url= "com.g.Mag33"},
            new Ad {Name="Camera Puzzle", ImageName="TryCameraPuzzle.png", Url= "com.g.PuzzleX"},
            new Ad {Name="Creative Scribble", ImageName="TryCreativeScribble.png", Url= "com.g.CreativeScribble"},
            new Ad {Name="Just Fly 1", ImageName="TryJustFly1.png", Url= "com.g.JustFly1"},
            new Ad {Name="Sound Light", ImageName="TrySoundLight.png", Url= "com.g.soundlight"},
            new Ad {Name="Magic Lighting Party", ImageName="TryMagicLightingParty.png", Url= "com.g.magiclightingparty"},
            new Ad {Name="Chameleon", ImageName="TryChameleon.png", Url= "com.g.chameleon"},
            new Ad {Name="Mandolin", ImageName="TryMandolin.png", Url= "com.g.mandolin"},
            new Ad {Name="Magic Lighting Remote", ImageName="TryMagicLightingRemote.png", Url= "com.g.MagicLightingRemote"},
            new Ad {Name="HUZaround", ImageName="TryHUZaround.png", Url= "com.g.HUZaround"},
            new Ad {Name="Kodi Simple Remote", ImageName="TryKodiSimpleRemote.png", Url= "com.g.remote4kodi"},
            new Ad {Name="Location Note", ImageName="TryLocationNote.png", Url= "com.g.LocationNote"},
            new Ad {Name="Morse Chat", ImageName="TryMorseChat.png", Url= "com.g.morsechat"},
            new Ad {Name="Skills Matching", ImageName="TrySkillsMatching.png", Url= "com.g.skillsmatching"},
            new Ad {Name="Someone Like Me", ImageName="TrySomeoneLikeMe.png", Url= "com.g.SomeoneLikeMe"},
            new Ad {Name="Multiplication-Table Champion", ImageName="TryMultipTblChamp.png", Url= "com.g.MultipTblChamp"}
        };

        public static Ad GetRndAd()
        {
            // FindAll returns a new list, so the catalog itself is untouched. Running inside an
            // app listed here drops that entry, leaving 16 of the 17 candidates; otherwise all 17
            // remain.
            List<Ad> ads = AdsTryApps.FindAll(ad => ad.Url != Application.Context.PackageName);
            // Next(n) returns 0 to n-1, so with 17 candidates the index falls in 0..16 and is
            // always in range.
            return ads[new Random().Next(ads.Count)];
        }

        // Specific ads
        public static Ad GetSpecAd_C()
        {
            // The fixed promotions fill FullAdText instead of Name, leaving Name null, and return
            // a fresh instance on every call.
            return new Ad { FullAdText = "Train your creativity", ImageName = "TryCreativeScribble_C.png", Url = "com.g.CreativeScribble" };
        }

        public static Ad GetSpecAd_S()
        {
            return new Ad { FullAdText = "Try Sound-Light app", ImageName = "TrySoundLight_S.png", Url = "com.g.soundlight" };
        }

        public static Ad GetSpecAd_L()
        {
            return new Ad { FullAdText = "Try Location-Note app", ImageName = "TryLocationNote_L.png", Url = "com.g.LocationNote" };
        }

        public static readonly int MyAppsPromotionDuration = 60000;
    }

    /// <summary>
    /// Plain property bag; no field is required, so callers must allow for nulls.
    /// </summary>
    public class Ad
    {
        public string ImageName { get; set; }
        public string Name { get; set; }
        public string FullAdText { get; set; }
        public string Url { get; set; }
    }
}
