using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using XInputDotNetPure;
using Xunit;

public class PlayerTests : GameTest
{
    /// <summary>
    /// The given slots Ready and the level scene opened; returns the spawned players after their
    /// first frame.
    /// </summary>
    internal static GameObject[] Spawn(params int[] slots)
    {
        foreach (int slot in slots)
            StartMenuLogic.ReadyArray[slot] = StartMenuLogic.ReadyStates.Ready;
        Host.Open(Scenes.Level);
        Host.Step();
        return PlayerManager.PlayerList.ToArray();
    }

    /// <summary>
    /// A generated gun lying at the position (kinematic: nothing moves it).
    /// </summary>
    internal static GameObject DroppedGun(Vector3 position)
    {
        GameObject gun = WeaponGenerator.Generate_Weapon(1, position);
        gun.GetComponent<Rigidbody>().isKinematic = true;
        return gun;
    }

    internal static void Tap(KeyCode key)
    {
        Host.Press(key);
        Host.Step();
        Host.Release(key);
        Host.Step();
    }

    static void Look(float mouseY)
    {
        Host.SetAxis("Mouse Y", mouseY);
        Host.Step();
        Host.SetAxis("Mouse Y", 0);
        Host.Step();
    }

    [Fact]
    public void TheLevelSpawnsAPlayerWhoWalksToAGunSeesItsPopupPicksItUpFiresAndSwaps()
    {
        StartMenuLogic.ReadyArray[0] = StartMenuLogic.ReadyStates.Ready;
        Host.Open(Scenes.Level);
        GameObject player = Assert.Single(PlayerManager.PlayerList);
        Assert.Equal((1, 1), (PlayerManager.PlayerCount, PlayerManager.PlayersAlive));
        WeaponPickup pickup = DroppedGun(new Vector3(0, 0.2f, 10)).GetComponent<WeaponPickup>();
        Inventory inventory = player.GetComponent<Inventory>();
        Host.Step();
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

        Look(-15);
        Host.SetAxis("Vertical", 1);
        for (int i = 0; i < 150 && pickup.PopupCanvas == null; i++)
            Host.Step();
        Host.SetAxis("Vertical", 0);
        Assert.NotNull(pickup.PopupCanvas);
        // The older popup, shown with no gun in hand, faces the player as well.
        WeaponPopup older = pickup.gameObject.AddComponent<WeaponPopup>();
        older.PopupPrefab = pickup.PopupPrefab;
        older.Target = player;
        older.PopUp(pickup.GetComponent<WeaponAttuner>().wepdata, null);
        Assert.Same(player, older.PopupCanvas.GetComponent<LookAt>().Target);
        Assert.InRange(player.transform.position.z, 7, 9);
        // A step sounds every half unit walked.
        Assert.InRange(Host.OneShots(player.GetComponent<AudioSource>()).Count, 2 * player.transform.position.z - 3, 2 * player.transform.position.z);
        Look(30);
        Assert.True(pickup.PopupCanvas == null);
        Look(-30);
        Assert.NotNull(pickup.PopupCanvas);

        Tap(KeyCode.E);
        Assert.Same(pickup.gameObject, inventory.Primary);
        Assert.Equal("GunShaker", pickup.transform.parent.name);
        Assert.True(pickup.Held);
        Assert.True(pickup.PopupCanvas == null);
        Transform hud = player.GetComponent<HUDScript>().GetCanvas().transform;
        Assert.Equal(pickup.name, hud.FindChild("MedText(Clone)").GetComponent<Text>().text);
        Gun gun = pickup.GetComponent<Gun>();
        int clip = gun.GetCurrAmmo();
        Tap(KeyCode.Mouse0);
        Assert.Equal(clip - 1 + " | " + gun.GetStoredAmmo(), hud.FindChild("AmmoText").GetComponent<Text>().text);
        Tap(KeyCode.R);
        Host.RunSeconds(gun.ReloadTime);
        Assert.Equal(clip, gun.GetCurrAmmo());
        // Enemies killed drop guns of the level's difficulty and health or ammo pickups; a hit shows
        // its damage and flashes the enemy.
        GameObject[] foes = Enumerable.Range(0, 12).Select(i => (GameObject)Object.Instantiate(Resources.Load("Enemies/Cleric"), new Vector3(3 * i - 16, 0, -10), Quaternion.identity)).ToArray();
        Host.Step();
        foes[0].SendMessage("OnDamage", new DamageInfo(10, player));
        Host.Step();
        Assert.Equal("10", foes[0].GetComponent<DamagePopUp>().PopupCanvas.GetComponentInChildren<Text>().text);
        Assert.NotEqual(Color.white, foes[0].GetComponent<Renderer>().material.color);
        foreach (GameObject foe in foes) foe.SendMessage("OnDamage", new DamageInfo(100, player));
        Assert.Contains(Object.FindObjectsOfType<WeaponAttuner>(), w => (int)w.wepdata.value == GameInfoManager.Difficulty - 1 && w.transform.position.z == -10);
        // Walking over them heals the hurt player and fills the store again; they are used up.
        player.SendMessage("OnDamage", new DamageInfo(50, null));
        WeaponPickup[] drops = Object.FindObjectsOfType<WeaponPickup>().Where(p => p.PickupType != PickupType.Weapon).ToArray();
        foreach (PickupType type in new[] { PickupType.PICKUP_Health, PickupType.PICKUP_Ammo })
        {
            player.transform.position = drops.First(p => p.PickupType == type).transform.position;
            Host.Step();
        }
        Assert.Equal(75, player.GetComponent<Health>().CurrentHealth);
        Assert.Equal(gun.MaxAmmo, gun.GetStoredAmmo());
        Assert.Equal(drops.Length - 2, Object.FindObjectsOfType<WeaponPickup>().Count(p => p.PickupType != PickupType.Weapon));

        Tap(KeyCode.Q);
        Assert.Null(inventory.Primary);
        Assert.Same(gun.gameObject, inventory.Secondary);
        Tap(KeyCode.Q);
        Assert.Same(gun.gameObject, inventory.Primary);

        // Backing off, the player stops at the starting room's south door (never its exit), and
        // sidestepping, at the wall beside it.
        player.transform.position = new Vector3(0, 1, -16);
        Host.SetAxis("Vertical", -1);
        Host.RunSeconds(1);
        Assert.Equal(-19f, player.transform.position.z, 3);
        Host.SetAxis("Horizontal", -1);
        Host.RunSeconds(1);
        Host.SetAxis("Horizontal", 0);
        Assert.True(player.transform.position.x < -3);
        Assert.Equal(-19f, player.transform.position.z, 3);
        // Turned, backing into the wall at a slant, it stops there all the same.
        player.transform.Rotate(0, 30, 0);
        Host.RunSeconds(1);
        Assert.Equal(-19f, player.transform.position.z, 3);
        // The room's open exit lets it through.
        Vector3 exit = Vector3.Scale(Object.FindObjectOfType<RoomManager>().RoomExit.transform.position, new Vector3(1, 0, 1)).normalized;
        player.transform.position = exit * 17 + Vector3.up;
        player.transform.rotation = Quaternion.LookRotation(exit);
        Host.SetAxis("Vertical", 1);
        Host.RunSeconds(1.5f);
        Host.SetAxis("Vertical", 0);
        Assert.True(Vector3.Dot(player.transform.position, exit) > 21f);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void EachSlotClaimsItsOwnPadAndTheRosterFollowsDeathsAndRestarts()
    {
        GamePad.SetState(PlayerIndex.Two, new GamePadState { IsConnected = true });
        ReadPads();
        // A frame before the level, as after the join screen: the level's first frame holds a physics step.
        Host.Step();
        GameObject[] players = Spawn(0, 1);
        Assert.Equal(new[] { "Player1", "Player2" }, players.Select(p => p.name));
        Assert.Null(players[0].GetComponent<PlayerController>().MyController);
        Assert.Same(ControllerWrapper.GamePads[1], players[1].GetComponent<PlayerController>().MyController);

        // The pad moves its own player, the keyboard the other; both stand on the starting room's floor.
        GamePadState stick = new GamePadState { IsConnected = true };
        stick.ThumbSticks.Left = new GamePadThumbSticks.StickValue(0, 1);
        GamePad.SetState(PlayerIndex.Two, stick);
        Host.SetAxis("Horizontal", 1);
        Host.Run(6);
        Vector3 keyboard = players[0].transform.position, pad = players[1].transform.position;
        Assert.True(keyboard.x > 0 && keyboard.z == 0 && pad.x == 2 && pad.z > 0 && pad.y == 1);
        Host.SetAxis("Horizontal", 0);

        // PicksUp got the pad: Y swaps.
        GameObject gun = DroppedGun(Vector3.zero);
        players[1].SendMessage("OnPickingUp", gun);
        GamePadState y = new GamePadState { IsConnected = true };
        y.Buttons.Y = ButtonState.Pressed;
        GamePad.SetState(PlayerIndex.Two, y);
        Host.Step();
        Assert.Same(gun, players[1].GetComponent<Inventory>().Secondary);

        players[0].SendMessage("OnDeath");
        players[0].SendMessage("OnDeath");
        Assert.Equal((2, 1), (PlayerManager.PlayerCount, PlayerManager.PlayersAlive));

        // A restart after the console's autoplay 3: the freed pad is claimed again.
        StartMenuLogic.ReadyArray = new StartMenuLogic.ReadyStates[4];
        CommandPrompt.NumAutoplayers = 3;
        Host.Open(Scenes.Level);
        Assert.Equal((3, 3), (PlayerManager.PlayerCount, PlayerManager.PlayersAlive));
        Assert.Same(ControllerWrapper.GamePads[1], PlayerManager.PlayerList[1].GetComponent<PlayerController>().MyController);
    }

    [Fact]
    public void PickingUpStowsThenDropsTheOldPrimaryButNeverWhileMeleeingOrWithNothingInView()
    {
        GameObject player = Spawn(0)[0];
        Inventory inventory = player.GetComponent<Inventory>();
        Tap(KeyCode.E);
        Assert.Null(inventory.Primary);

        GameObject first = DroppedGun(Vector3.zero), second = DroppedGun(Vector3.zero);
        player.SendMessage("OnPickingUp", first);
        player.SendMessage("OnPickingUp", second);
        Assert.Same(second, inventory.Primary);
        Assert.Same(first, inventory.Secondary);
        Assert.Equal(AuthorityWeaponPositions.GetSecondaryWeaponPosition(), first.transform.localPosition);

        // Turned, the player sees a third gun ahead; the gun it drops for it lies turned the same way.
        player.transform.rotation = Quaternion.Euler(0, 45, 0);
        GameObject third = DroppedGun(new Vector3(0.85f, 1.6f, 0.85f));
        Host.Press(KeyCode.F);
        Host.Step();
        Assert.True(second.GetComponent<Gun>().IsMeleeing());
        Tap(KeyCode.E);
        Assert.Same(second, inventory.Primary);

        Host.Release(KeyCode.F);
        Host.RunSeconds(1);
        Tap(KeyCode.E);
        Assert.Same(third, inventory.Primary);
        Assert.Same(first, inventory.Secondary);
        Assert.Null(second.transform.parent);
        Assert.Equal(0.85f, second.transform.position.z, 3);
        Assert.False(second.GetComponent<WeaponPickup>().Held);
        // The dropped gun lands on the floor, where the player looks down at it, sees its stats (not its melee box,
        // which reaches away from the player) and takes it again.
        Host.RunSeconds(1);
        Assert.Equal(0.3f, second.transform.position.y, 2);
        Look(-17);
        Assert.NotNull(second.GetComponent<WeaponPickup>().PopupCanvas);
        Tap(KeyCode.E);
        Assert.Same(second, inventory.Primary);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void APushMovesThePlayerAndFadesOut()
    {
        GameObject player = Spawn(0)[0];
        // A blast beside it pushes its body through its ImpactReciever alone.
        Explosion.At(player.transform.position + Vector3.left, 2, 0, 30, null, "", null);
        Host.RunSeconds(1);
        float x = player.transform.position.x;
        Assert.InRange(x, 2.6f, 2.7f);
        Host.RunSeconds(1);
        Assert.InRange(player.transform.position.x - x, 0f, 0.02f);
    }
}
