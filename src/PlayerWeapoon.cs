/*
 * Player combat state and singleton. It holds a stash of weapons keyed by weapon number with
 * reserve ammo, plus health shown in a fill image. Each frame it aims the arm at the mouse and
 * handles scroll, number keys, reload and fire. PlayerWeapoonIndex selects the current stash
 * entry, HandWeapoon is the Weapoon that shoots, and WeapoonObject is the visual model swapped in
 * from Resources. Firing and reloading share the weaponReloading flag, so only one cycle runs at a
 * time. Menu difficulty sets addAmmo and damageMultiplier.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerWeapoon : MonoBehaviour, IDamageable
{
    /// <summary>
    /// Static flag set via SetCanFinishGame, readable by other code without an instance.
    /// </summary>
    public static bool CanFinishGame;

    /// <summary>
    /// Incoming damage is divided by this, so values below 1 make hits hurt more.
    /// </summary>
    private float damageMultiplier = 1;
    /// <summary>
    /// Fraction of a pickup's ammo added to the stash as a bonus, truncated to an int.
    /// </summary>
    private float addAmmo;

    private List<WeapoonInStash> PlayerWeapoons = new List<WeapoonInStash>();

    [SerializeField] private GameObject WeapoonObject = null;
    [SerializeField] private Transform WeapoonArm = null;
    [SerializeField] private GameObject PlayerGO = null;
    [SerializeField] private Text ammoText = null;
    [SerializeField] private Image hpImage = null;
    [SerializeField] private SpriteRenderer spriteRednerer = null;
    public static PlayerWeapoon Instance = null;

    private int PlayerWeapoonIndex;
    [SerializeField] private Weapoon StartWeapoon = null;
    private Weapoon HandWeapoon;
    private bool weaponReloading;
    private float hp = 100;

    public void SetCanFinishGame()
    {
        CanFinishGame = true;
    }

    public void SetMultiPlayers(float addAmmo, float damageMultiplier)
    {
        this.addAmmo = addAmmo;
        this.damageMultiplier = damageMultiplier;
    }

    private bool HaveWeapoon(int number)
    {
        return PlayerWeapoons.Exists(x => x.Number == number);
    }

    private WeapoonInStash FindWeapoonInStash(int number)
    {
        // Compares each entry's weapon, converted to int, with number.
        return PlayerWeapoons.Find(x => (int)x.weapoon == number);
    }

    /// <summary>
    /// Throws if PlayerWeapoonIndex is outside the list.
    /// </summary>
    private WeapoonInStash CurrentSet => PlayerWeapoons[PlayerWeapoonIndex];
    private Weapoon currentWeapoon => CurrentSet.weapoon;

    private void FinishReloading()
    {
        weaponReloading = false;
    }

    void OnEnable()
    {
        if (Instance == null) Instance = this;
        else if (Instance != this) throw new Exception("PlayerWep already set");

        // Registers the start weapon through AddWeapoon, so the stash holds it before the first
        // Update, using whatever addAmmo is set at that moment.
        HandWeapoon = StartWeapoon;
        AddWeapoon(HandWeapoon);
    }
    void Update()
    {
        Vector2 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        // Faces the sprite toward the mouse: flipped when the cursor is right of the arm.
        spriteRednerer.flipX = (mousePosition.x - WeapoonArm.position.x).CompareTo(0) > 0;

        WeapoonArm.transform.LookAt(new Vector3(mousePosition.x, mousePosition.y, 0));

        if (Input.GetAxis("Mouse ScrollWheel") > 0)
        {
            SetNextWeapoon();
        }
        else if (Input.GetAxis("Mouse ScrollWheel") < 0)
        {
            SetPrevWeapoon();
        }

        // Automatic weapons fire every frame the button is held, limited only by the cooldown
        // coroutine.
        if (HandWeapoon.IsAutomatic && Input.GetButton("Fire1"))
        {
            Fire();
        }
        else if (Input.anyKeyDown)
        {
            if (Input.GetKeyDown(KeyCode.R) && !weaponReloading)
            {
                weaponReloading = true;
                // Manual reload draws from the current entry's reserve by ref; the flag clears and
                // the ammo text refreshes after ReloadingDelay.
                HandWeapoon.LoadAmmo(ref CurrentSet.StashAmmo);
                Invoke("FinishReloading", HandWeapoon.ReloadingDelay);
                Invoke("DisplayAmmo", HandWeapoon.ReloadingDelay);
            }
            else if (Input.GetButtonDown("Fire1"))
            {
                Fire();
            }
            else
            {
                for (int i = 0; i < 10; i++)
                {
                    if (Input.GetKeyDown(i.ToString()))
                    {
                        // Keys 1 to 9 select weapon numbers 1 to 9, and key 0 selects number 10.
                        SetWeapoon(i == 0 ? 10 : i);
                    }
                }
            }
        }
    }

    public void Heal(float amount)
    {
        hp += amount;
        if (hp > 100)
        {
            hp = 100;
        }
        // Health is capped at 100, so the fill is hp/100; for example, 75 hp shows 0.75.
        hpImage.fillAmount = hp / 100;
    }

    void IDamageable.TakeDamage(float damage)
    {
        // For example, 10 damage with multiplier 0.5 removes 20 hp.
        hp -= damage / damageMultiplier;
        Debug.Log("hp " + hp);
        hpImage.fillAmount = hp / 100;
        Debug.Log("GetActiveScene " + SceneManager.GetActiveScene().name);
        if (hp <= 0)
        {
            // At zero hp the active scene is reloaded.
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }

    public void AddWeapoon(Weapoon weapoon)
    {
        Debug.Log("AddWeapoon");
        // Picking up a known weapon only adds ammo: the pickup's Ammo plus the bonus. For example,
        // Ammo 30 with addAmmo 1 adds 60, capped at 300.
        if (HaveWeapoon((int)weapoon))
        {
            var weaponInStash = FindWeapoonInStash((int)weapoon);
            weaponInStash.AddStashAmmo(weapoon.Ammo);
            weaponInStash.AddStashAmmo((int)(weapoon.Ammo * addAmmo));
            DisplayAmmo();
        }
        else
        {
            // A new weapon gets an entry and only the bonus reserve, then becomes the held weapon.
            PlayerWeapoons.Add(new WeapoonInStash(weapoon));
            var weaponInStash = FindWeapoonInStash((int)weapoon);
            weaponInStash.AddStashAmmo((int)(weapoon.Ammo * addAmmo));
            SetWeapoon((int)weapoon);
        }
    }

    private void SetNextWeapoon()
    {
        PlayerWeapoonIndex += 1;
        if (PlayerWeapoonIndex >= PlayerWeapoons.Count)
        {
            PlayerWeapoonIndex = 0;
        }

        // The entry converts implicitly to its number, and the index wraps around at both ends.
        SetWeapoon(PlayerWeapoons[PlayerWeapoonIndex]);
    }

    private void SetPrevWeapoon()
    {
        PlayerWeapoonIndex -= 1;
        if (PlayerWeapoonIndex < 0)
        {
            PlayerWeapoonIndex = PlayerWeapoons.Count - 1;
        }

        SetWeapoon(PlayerWeapoons[PlayerWeapoonIndex]);
    }

    private void SetWeapoon(int number)
    {
        // Numbers not in the stash are ignored, which makes unused number keys no-ops.
        if (!HaveWeapoon(number)) return;

        PlayerWeapoonIndex = PlayerWeapoons.IndexOf(FindWeapoonInStash(number));

        // The new model is created under the old model's parent before the old one is destroyed,
        // so it takes the same place on the arm.
        GameObject updateWeapoonObject = Instantiate(Resources.Load<GameObject>("Prefabs/Weapoons/" + number), WeapoonObject.transform.parent);
        Destroy(WeapoonObject);
        WeapoonObject = updateWeapoonObject;

        if(number == 1) HandWeapoon = StartWeapoon;
        else HandWeapoon = FindWeapoonInStash(number).weapoon;

        // Copies the muzzle and transform from the displayed model into HandWeapoon, so shots
        // start from the visible weapon.
        HandWeapoon.SetMuzzle(WeapoonObject.GetComponent<Weapoon>().GetMuzzle());
        HandWeapoon.SetTransform(WeapoonObject.GetComponent<Weapoon>().GetTransform());

        DisplayAmmo();
    }

    private void Fire()
    {
        if (weaponReloading) return;
        StartCoroutine(StartCoolDownWeapon());
    }

    private System.Collections.IEnumerator StartCoolDownWeapon()
    {
        weaponReloading = true;
        // With ammo it fires and waits ShotDelay; when empty it reloads from the stash and waits
        // ReloadingDelay before refreshing the display.
        if (HandWeapoon.Ammo > 0)
        {
            HandWeapoon.Shot();
            DisplayAmmo();
            yield return new WaitForSeconds(this.HandWeapoon.ShotDelay);
        }
        else
        {
            this.HandWeapoon.LoadAmmo(ref CurrentSet.StashAmmo);
            yield return new WaitForSeconds(this.HandWeapoon.ReloadingDelay);
            DisplayAmmo();
        }
        weaponReloading = false;
    }

    private void DisplayAmmo()
    {
        // Shown as magazine/stash, for example "12/60".
        ammoText.text = currentWeapoon.Ammo.ToString() + '/' + CurrentSet.StashAmmo.ToString();
    }

    void IDamageable.CreateParticles(Vector2 point, Quaternion quaternion)
    {
        Instantiate(Resources.Load("Prefabs/Blood"), point, quaternion);
    }

    private class WeapoonInStash
    {
        public int Number { get; private set; }
        public Weapoon weapoon;
        /// <summary>
        /// A public field so it can be passed by ref to LoadAmmo.
        /// </summary>
        public int StashAmmo;
        private const int MaxStashAmmo = 300;

        public WeapoonInStash(Weapoon weapoon)
        {
            Number = (int)weapoon;
            this.weapoon = weapoon;
        }

        /// <summary>
        /// Adds and clamps to 300; for example, 280 + 50 gives 300.
        /// </summary>
        public void AddStashAmmo(int ammo)
        {
            StashAmmo += ammo;
            if (StashAmmo > MaxStashAmmo)
            {
                StashAmmo = MaxStashAmmo;
            }
        }

        /// <summary>
        /// Entries count as equal when their weapon numbers match.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || !GetType().Equals(obj.GetType()))
            {
                return false;
            }
            else
            {
                WeapoonInStash WeapoonSet = (WeapoonInStash)obj;
                return (Number == WeapoonSet.Number) && (Number == WeapoonSet.Number);
            }
        }

        /// <summary>
        /// Lets a stash entry stand in for its weapon number, as in SetWeapoon(entry).
        /// </summary>
        public static implicit operator int(WeapoonInStash i)
        {
            return i.Number;
        }
    }
}
