using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Rebuilds a saved game from DataManager values. The load steps depend on each other's results, so
/// their order matters.
/// </summary>
public class LoadManager : MonoBehaviour {
    [SerializeField] GameObject _exit;
    [SerializeField] GameObject _upgradeTile;
    [SerializeField] List<GameObject> _takenTiles;
    [SerializeField] List<GameObject> _nonTakenTiles;
    [SerializeField] List<GameObject> _items;
    [SerializeField] List<GameObject> _unitPrefabs;
    public GameObject BarrelPrefab;
    public GameObject Gunslinger;
    public GameObject GoldenGunslinger;
    public GameObject Detective;
    public GameObject Hustler;
    public GameObject Mobster;
    public GameObject Explorer;
    public Transform ItemParent;
    [SerializeField] GameObject _shieldPrefab;
    public bool succesfull;
    public bool Loading;

    static LoadManager _instance;

    /// <summary>
    /// Finds the component on the scene object named "DataManager" the first time it is needed,
    /// then keeps it. If that object is missing or has no LoadManager, this throws.
    /// </summary>
    public static LoadManager Instance {
        get {
            if (_instance == null) {
                _instance = GameObject.Find("DataManager").GetComponent<LoadManager>();
                }
            return _instance;
            }
        }

    private void Start()
        {
        // On the very first run, character 1 is stored as the selected hero so that LoadHero
        // always finds a SelectedCharacter value.
        if (!PlayerPrefs.HasKey("isFirstTime"))
            {
            PlayerPrefs.SetInt("SelectedCharacter", 1);
            PlayerPrefs.SetInt("isFirstTime", 1);
            }
        }

    /// <summary>
    /// The world must be loaded first, because enemies and the hero look up their cell by
    /// OffsetCoord in CellGrid.Instance.Cells. Those cells only get their taken, exit and item
    /// state in LoadWorld.
    /// </summary>
    public void Load() {
        Loading = true;
        LoadWorld();                                                    //Load the world
        // A world that failed to load has restarted the save; nothing more is loaded into it, and
        // Loading stays set.
        if (!succesfull)
            return;
        // This runs before LoadHero, so the hero prefab chosen in LoadHero has not been added to
        // _unitPrefabs yet. Kill tallies can only use prefabs from the serialized list.
        LoadKilledEnemies();                                            //Load the number of enemies that are killed;
        LoadEnemies();                                                  //Load all the enemies
        LoadHero();                                                     //Load the hero
        LoadDestroyedShields();                                         //Load the shields
        // This needs the hero already in CellGrid.Instance.Units, because it searches for the unit
        // with PlayerNumber 0.
        DataManager.Instance.InitializeItems(CellGrid.Instance.Units.Find(u => u.PlayerNumber.Equals(0)) as MyHero);  //Create ability items
        // The turn owner is restored last, after every unit exists.
        CellGrid.Instance.CurrentPlayerNumber = DataManager.GetInt(DataManager.SaveData.currentPlayer);
        // Loading is cleared only when the last step that sets succesfull reports success.
        // Otherwise it stays true.
        if (succesfull)
            {
            Loading = false;
            this.succesfull = false;
            }
    }
    /// <summary>
    /// Loads the free hand-out ability items
    /// </summary>
    /// <param name="hero"></param>
    public void LoadStock(MyHero hero) {
        hero.heal.Amount = DataManager.GetInt(DataManager.HeroData.amountHeal);
        hero.range.Amount = DataManager.GetInt(DataManager.HeroData.amountRange);
        hero.jump.Amount = DataManager.GetInt(DataManager.HeroData.amountJump);
        hero.UpdateAbility();
    }
    /// <summary>
    /// Loads all the upgrades
    /// </summary>
    /// <param name="upgradesParent"></param>
    public void LoadUpgrades(Transform upgradesParent) {
        try
            {
            // If nothing was saved, Split returns a single empty entry, which the next check
            // treats as "no upgrades".
            string[] upgrades = DataManager.GetString(DataManager.HeroData.upgrades).Split('|');    //Upgrades are saved: <ability type>,<ability name>,<upgrade name>,<times used>,<max used>,<unlocked> and split by '|'
            if (upgrades.Length.Equals(1) && string.IsNullOrEmpty(upgrades[0]))
                {
                return;
                }
            for (int i = 0; i < upgrades.Length; i++) {
                string[] upgradesData = upgrades[i].Split(',');

                // Restock entries are found by their second field under upgradesParent. Other
                // entries are found by their third field, then by their second field beneath that.
                Transform ability = upgradesData[0].Equals("Restock") ? upgradesParent.Find(upgradesData[1]) : upgradesParent.Find(upgradesData[2]);
                Upgrades upgrade = (upgradesData[0].Equals("Restock")) ? ability.Find(upgradesData[0]).GetComponent<Upgrades>() : ability.Find(upgradesData[1]).Find(upgradesData[0]).GetComponent<Upgrades>();
                // Max and Unlocked must be set before Start. The saved use count is then replayed
                // through UseUpgrade(true), so any side effects of each use happen again. Example:
                // a times-used value of 2 calls it twice.
                upgrade.Max = int.Parse(upgradesData[4]);
                upgrade.Unlocked = bool.Parse(upgradesData[5]);
                upgrade.Start();
                for (int j = 0; j < int.Parse(upgradesData[3]); j++)
                    {
                    upgrade.UseUpgrade(true);
                    }
                upgrade.UpdateButton();
                }
            }
        catch (System.Exception e)
            {
            Debug.LogError(e);
            DataManager.Instance.Restart();
            this.succesfull = false;
            }
        }
    /// <summary>
    /// Loads the saved texts of the upgrade overview
    /// </summary>
    public void LoadUpgradeOverview() {
        UpgradeOverview.Instance.JumpTextStore = DataManager.GetString(DataManager.HeroData.overviewJump);
        UpgradeOverview.Instance.RangeTextStore = DataManager.GetString(DataManager.HeroData.overviewRange);
        UpgradeOverview.Instance.HealTextStore = DataManager.GetString(DataManager.HeroData.overviewHeal);
    }
    /// <summary>
    /// Loads all the enemies
    /// </summary>
    public void LoadEnemies() {
        try {
            // All ten lists are split on '|' and read by the same index i, so entry i of every
            // list must describe the same enemy. A shorter list throws an index error and goes to
            // the catch.
            string[] names = DataManager.GetString(DataManager.EnemyData.name).Split('|');
            string[] indexes = DataManager.GetString(DataManager.EnemyData.index).Split('|');
            string[] positions = DataManager.GetString(DataManager.EnemyData.position).Split('|');
            string[] rotations = DataManager.GetString(DataManager.EnemyData.rotation).Split('|');
            string[] offsetCoords = DataManager.GetString(DataManager.EnemyData.offsetCoord).Split('|');
            string[] directions = DataManager.GetString(DataManager.EnemyData.direction).Split('|');
            string[] healths = DataManager.GetString(DataManager.EnemyData.health).Split('|');
            string[] finishes = DataManager.GetString(DataManager.EnemyData.finished).Split('|');
            string[] stunEnds = DataManager.GetString(DataManager.EnemyData.stunned).Split('|');
            string[] stunDurations = DataManager.GetString(DataManager.EnemyData.stunnedDuration).Split('|');

            // An empty save splits to one empty name, which means there are no enemies.
            if (!names.Length.Equals(1) || !string.IsNullOrEmpty(names[0])) {
                for (int i = 0; i < names.Length; i++) {
                    // The prefab is matched by its exact name. If no prefab has that name, Find
                    // returns null and Instantiate throws.
                    GameObject temp = Instantiate<GameObject>(_unitPrefabs.Find(u => u.name.Equals(names[i])));//Instantiate the GameObject
                    temp.name = names[i];
                    Enemy unit = temp.GetComponent<Enemy>();    //Get the Enemy component
                    unit.Index = int.Parse(indexes[i]);
                    string[] position = positions[i].Split(',');
                    temp.transform.position = new Vector2(float.Parse(position[0]), float.Parse(position[1])); //Set th position
                    string[] offsetCoord = offsetCoords[i].Split(',');
                    // The cell must already exist in CellGrid.Instance.Cells. If no cell matches,
                    // Cell becomes null without an error.
                    unit.Cell = CellGrid.Instance.Cells.Find(c => c.OffsetCoord.Equals(new Vector2(int.Parse(offsetCoord[0]), int.Parse(offsetCoord[1])))); //Assign the cell
                    unit.CameFrom = (Unit.Direction)System.Enum.Parse(typeof(Unit.Direction), directions[i]);
                    unit.HitPoints = int.Parse(healths[i]);   //Assign the health
                    // The finished value is stored with a '/' separator, and only the part after
                    // it is parsed as a bool. Example: "x/True" gives true.
                    string finished = finishes[i].Split('/')[1];
                    unit.Finished = bool.Parse(finished);     //Set the finished boolean
                    unit.Stunned = bool.Parse(stunEnds[i]);
                    unit.StunDuration = int.Parse(stunDurations[i]);    //Set the ability stun duration
                    // PlayerNumber 1 marks the unit as an enemy. The hero uses 0.
                    unit.PlayerNumber = 1;                              //Saved enemies are not allowed to move
                    // Initialize runs before the parent and rotation are set, and before the unit
                    // joins CellGrid.Instance.Units.
                    unit.Initialize();
                    temp.transform.SetParent(DataManager.Instance.UnitParent);//Set the parent
                    string[] rotation = rotations[i].Split(',');
                    // The rotation goes on the Base/Model child, not on the root, so the root
                    // transform keeps its position-only role.
                    temp.transform.Find("Base").Find("Model").eulerAngles = new Vector3(float.Parse(rotation[0]), float.Parse(rotation[1]), float.Parse(rotation[2]));   //Set the rotation
                    CellGrid.Instance.Units.Add(unit);  //Add the unit to the list of units
                    unit.ResetPlacement(null);                          //Set to visible and color according to the finished boolean
                    }
                }
            this.succesfull = true;
            }
        catch (System.Exception e)
            {
            Debug.LogError(e);
            // The restart is skipped while the hero in CellGrid has no hit points left.
            if (CellGrid.Instance.Hero.HitPoints > 0)
                {
                DataManager.Instance.Restart();
                }
            this.succesfull = false;
            }
        }
    /// <summary>
    /// Creates the hero from all the loaded data
    /// </summary>
    public void LoadHero() {
    
        // The prefab for the selected character (1 to 6) is added to _unitPrefabs. Each load adds
        // another entry to this list.
        if(PlayerPrefs.GetInt("SelectedCharacter") ==1)
            {
            _unitPrefabs.Add(Gunslinger);
            }

        if (PlayerPrefs.GetInt("SelectedCharacter") == 2)
            {
            _unitPrefabs.Add(GoldenGunslinger);
            }

        if (PlayerPrefs.GetInt("SelectedCharacter") == 3)
            {
            _unitPrefabs.Add(Detective);
            }

        if (PlayerPrefs.GetInt("SelectedCharacter") == 4)
            {
            _unitPrefabs.Add(Hustler);
            }

        if (PlayerPrefs.GetInt("SelectedCharacter") == 5)
            {
            _unitPrefabs.Add(Mobster);
            }

        if (PlayerPrefs.GetInt("SelectedCharacter") == 6)
            {
            _unitPrefabs.Add(Explorer);
            }
        // The hero is always created from the prefab named "Lumberman" and keeps that name.
        GameObject temp = Instantiate<GameObject>(_unitPrefabs.Find(e => e.name.Equals("Lumberman")));  //Instantiate the GameObject
        temp.name = "Lumberman";
        MyHero unit = temp.GetComponent<MyHero>(); //Get the MyHero component
        unit.PlayerNumber = 0;
        // The saved value must read "True" or "False", otherwise bool.Parse throws.
        unit.AdditionTurn = bool.Parse(DataManager.GetString(DataManager.HeroData.usedAdditionalAction));
        // Initialize runs before the position, cell and health are restored.
        unit.Initialize();
        string[] position = DataManager.GetString(DataManager.HeroData.position).Split(',');
        temp.transform.position = new Vector2(float.Parse(position[0]), float.Parse(position[1]));  //Set the position
        string[] offsetCoords = (DataManager.GetString(DataManager.HeroData.offsetCoord)).Split(',');
        unit.Cell = CellGrid.Instance.Cells.Find(c => c.OffsetCoord.Equals(new Vector2(int.Parse(offsetCoords[0]), int.Parse(offsetCoords[1])))); //Assign the cell
        unit.CameFrom = (Unit.Direction)System.Enum.Parse(typeof(Unit.Direction), (DataManager.GetString(DataManager.HeroData.direction)));
        unit.HitPoints = DataManager.GetInt(DataManager.HeroData.health);   //Assign the health
        if (CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Quick))
            {
            unit.TotalHitPoints = 3;
            }
        else {
            unit.TotalHitPoints = 3;
        }
        LoadStock(unit);                                            //Assign the free ability item quantities
        // These are the same three assignments LoadUpgradeOverview makes.
        UpgradeOverview.Instance.JumpTextStore = DataManager.GetString(DataManager.HeroData.overviewJump);
        UpgradeOverview.Instance.RangeTextStore = DataManager.GetString(DataManager.HeroData.overviewRange);
        UpgradeOverview.Instance.HealTextStore = DataManager.GetString(DataManager.HeroData.overviewHeal);                                                     //Assign the saved strings
        temp.transform.SetParent(DataManager.Instance.UnitParent);  //Assign the parent
        string[] rotation = DataManager.GetString(DataManager.HeroData.rotation).Split(',');
        temp.transform.Find("Base").Find("Model").eulerAngles = new Vector3(float.Parse(rotation[0]), float.Parse(rotation[1]), float.Parse(rotation[2]));  //Assign the rotation
        CellGrid.Instance.Units.Add(unit);          //Add the unit to the list of units
        // Unlike enemies, the hero passes itself to ResetPlacement.
        unit.ResetPlacement(unit);
        }
    private void LoadKilledEnemies() {
        Transform kills = GameObject.Find("KilledEnemies").transform;
        KillStacks killsStack = kills.GetComponent<KillStacks>();
        // Names are separated by '|'. An empty save still yields one empty entry.
        List<string> units = DataManager.GetString(DataManager.SaveData.enemiesKilled).Split('|' ).ToList();    //The killed enemies are saved as: <name>|<name>|<name>
        // The empty entry of an empty save is not counted.
        kills.gameObject.GetComponent<KillStacks>().KillCount = units.Count(u => !string.IsNullOrEmpty(u));
        if (!units.Count.Equals(1) || !string.IsNullOrEmpty(units[0])) {                                      //Put the killed enemy on the kills platform in order and for each enemy 
            for (int i = 0; i < units.Count(); i++) {
                // The kill tallies reuse unit prefabs for their looks. The Unit component and the
                // shield are removed so the copy is only a display.
                GameObject temp = Instantiate<GameObject>(_unitPrefabs.Find(e => e.name.Equals(units[i]))); //Instantiate the unit GameObject
                temp.name = units[i];
                // Destroy takes effect at the end of the frame, so the Unit component is still
                // present for the rest of this loop.
                Destroy(temp.GetComponent<Unit>());                                                          //Destroy the Enemy component
                temp.transform.parent = kills;                                                               //Set the parent
                float x = 0;
                float y = 0;
                switch (killsStack.Direction) {
                    case KillStacks.StackDirection.Horizontal:
                        // Slots fill in rows of Size. With an integer Size, ((i % Size) - i) /
                        // Size is minus the row number. Example: i = 5, Size = 4 gives column 1,
                        // row 1, so x = 1 * SlotDistance and y = 1 * SlotDistance.
                        x = (i % killsStack.Size) * killsStack.SlotDistance;
                        y = -((i % killsStack.Size) - i) / killsStack.Size * killsStack.SlotDistance;
                    break;
                    case KillStacks.StackDirection.Vertical:
                        // In the vertical layout, columns and rows swap. Each column holds Size
                        // entries going down, and new columns move in the negative x direction.
                        x = ((i % killsStack.Size) - i) / killsStack.Size * killsStack.SlotDistance;
                        y = -(i % killsStack.Size) * killsStack.SlotDistance;
                    break;
                }
                temp.transform.localPosition = new Vector3(x, y);
                Destroy(temp.transform.Find("Base").Find("Model").Find("Shield").gameObject);                //Destroy the shield GameObject
                }
            }
        }
    private void LoadDestroyedShields() {
        Transform kills = GameObject.Find("DestroyedShields").transform;
        KillStacks killsStack = kills.GetComponent<KillStacks>();
        // Only the number of entries is used. Their contents are never read; an empty save has none.
        string[] shields = DataManager.GetString(DataManager.SaveData.shieldsDestroyed).Split('|');       //Each destroyed shield is saved as: <number>|<number>|<number>
        kills.gameObject.GetComponent<KillStacks>().KillCount = shields.Count(u => !string.IsNullOrEmpty(u)); 
        if (!shields.Length.Equals(1) || !string.IsNullOrEmpty(shields[0])) {                           //Set each shields in the order of the platform
            for (int i = 0; i < shields.Count(); i++) {
                GameObject temp = Instantiate<GameObject>(_shieldPrefab);                               //Instantiate the GameObject
                temp.transform.parent = kills;                                                          //Set the platform as parent
                float x = 0;
                float y = 0;
                switch (killsStack.Direction) {
                    case KillStacks.StackDirection.Horizontal:
                        // Uses the same slot pattern as the kill tallies but with a negated
                        // SlotDistance, so shields stack in the opposite direction.
                        x = (i % killsStack.Size) * -killsStack.SlotDistance;
                        y = ((i % killsStack.Size) - i) / killsStack.Size * -killsStack.SlotDistance;
                    break;
                    case KillStacks.StackDirection.Vertical:
                        x = ((i % killsStack.Size) - i) / killsStack.Size * -killsStack.SlotDistance;
                        y = (i % killsStack.Size) * -killsStack.SlotDistance;
                    break;
                    }
                temp.transform.localPosition = new Vector3(x, y);
                }
            }
        }
    private void LoadWorld() {
        try {
            if (DataManager.Instance.ShowDebug) {
                Debug.Log("Start loading world...");
                }
            // Every field is read by its position, so the save must keep this field order for each
            // cell.
            string[] world = DataManager.GetString(DataManager.SaveData.world).Split('|');  //The world consist of cells: <index x>,<index y>,<decoration type>,<item type>,<item index x>,<item index y>,<obstacle type>,<taken>,<exit>,<upgrade>,<explosive>
                                                                                            //A cell is separated with the other by '|'
            int index = 0;                                                                  //Keep track of the current index
            foreach (string element in world) {
                string[] data = element.Split(',');                                         //The data of the cell is separated with ','
                // If no cell matches the saved coordinates, .gameObject throws on null, and the
                // catch restarts the game.
                GameObject cell = CellGrid.Instance.Cells.Find(c => c.OffsetCoord == new Vector2(float.Parse(data[0]), float.Parse(data[1]))).gameObject;   //Find the cell with the correct indexes

                if (!data[2].Equals("None")) {                                              //Check if there is a decoration
                    if (DataManager.Instance.ShowDebug) {
                        Debug.Log("Place decoration: " + data[2] + " at " + cell.GetComponent<Cell>().OffsetCoord);
                        }

                    // Decorations, items and obstacles are matched by prefab name. The instance
                    // name is reset to the prefab name so it does not end in "(Clone)".
                    GameObject decoration = Instantiate<GameObject>(_nonTakenTiles.Find(d => d.name.Equals(data[2]))); //Instantiate the GameObject
                    decoration.transform.SetParent(cell.transform);     //Set the parent
                    decoration.transform.localPosition = Vector3.zero;  //Set the position
                    decoration.name = _nonTakenTiles.Find(d => d.name.Equals(data[2])).name;    //Set the name
                    cell.GetComponent<Cell>().Decoration = data[2];     //Assign the decoration
                    }
                if (!data[3].Equals("None")) {                                              //Check if there is an item
                    if (DataManager.Instance.ShowDebug) {
                        Debug.Log("Place item: " + data[3] + " at " + cell.GetComponent<Cell>().OffsetCoord);
                        }
                    GameObject item = Instantiate<GameObject>(_items.Find(i => i.name.Equals(data[3]))); //Instantiate the GameObject
                    item.transform.SetParent(ItemParent);               //Set the parent
                    // An item position of "0","0" means "use the cell's own position" instead of a
                    // stored world position.
                    if (data[4].Equals("0") && data[5].Equals("0")) {
                        item.transform.position = cell.transform.position + Vector3.zero;
                        }
                    else {
                        item.transform.position = new Vector2(float.Parse(data[4]), float.Parse(data[5])); //Set the position
                        }
                    item.name = _items.Find(d => d.name.Equals(data[3])).name;  //Set the name
                    cell.GetComponent<Cell>().Item = data[3];           //Assign the item
                    item.GetComponent<Item>().Cell = cell.GetComponent<Cell>();
                    CellGrid.Instance.Items.Add(item.GetComponent<Item>());               //Add the item to the list of items
                    }
                if (!data[6].Equals("None")) {                                              //Check if there is an obstacle
                    if(DataManager.Instance.ShowDebug) {
                        Debug.Log("Place obstacle: " + data[6] + " at " + cell.GetComponent<Cell>().OffsetCoord);
                        }
                    GameObject obstacle = Instantiate<GameObject>(_takenTiles.Find(o => o.name.Equals(data[6]))); //Instantiate the GameObject
                    obstacle.transform.SetParent(cell.transform);       //Set the parent
                    obstacle.transform.localPosition = Vector3.zero;    //Set the position
                    obstacle.name = _takenTiles.Find(d => d.name.Equals(data[6])).name; //Set the name 
                    cell.GetComponent<Cell>().Obstacle = data[6];       //Assign the obstacle
                    }
                
                // Taken, exit, upgrade and explosive are all required bools. Missing or
                // non-boolean text throws.
                cell.GetComponent<Cell>().IsTaken = bool.Parse(data[7]);    //Assign if the cell is taken
                cell.GetComponent<Cell>().IsExit = bool.Parse(data[8]);     //Assign if the cell is the exit
                if (bool.Parse(data[9])) {                          //Check if the cell is an upgrade cell
                    cell.GetComponent<Cell>().IsUpgrade = true;
                    GameObject tile = Instantiate<GameObject>(_upgradeTile);        //Instantiate the GameObject
                    tile.name = _upgradeTile.name;                  //Set the name
                    tile.transform.SetParent(cell.transform);       //Set the parent
                    tile.transform.localPosition = Vector3.zero;    //Set the position
                    }
                else {
                    cell.GetComponent<Cell>().IsUpgrade = false;
                    }
                // Each explosive cell gets its own barrel, but CellGrid.Instance.Explosives holds
                // a single reference. The barrel processed last stays assigned.
                if (bool.Parse(data[10])) {                              //Check if the cell is an explosive cell
                    Cell current = cell.GetComponent<Cell>();
                    current.IsExplosive = true;
                    GameObject explosive = GameObject.Instantiate<GameObject>(BarrelPrefab);   //Instantiate the explosive GameObject
                    explosive.transform.position = current.transform.position;                 //Set the position
                    explosive.GetComponent<ExplosiveBarrel>().Cell = current;
                    CellGrid.Instance.Explosives = explosive.GetComponent<ExplosiveBarrel>();            //Set the barrel
                    }
                // The exit object is created from the IsExit value that was just restored above.
                if (cell.GetComponent<Cell>().IsExit) {             //Check if the cell is the exit again
                    if (DataManager.Instance.ShowDebug) {
                        Debug.Log("Place exit");
                        }
                    GameObject exit = GameObject.Instantiate<GameObject>(_exit);       //Instantiate the exit GameObject
                    exit.transform.SetParent(cell.transform);           //Set the parent
                    exit.transform.localPosition = Vector3.zero;        //Set the position
                    exit.name = _exit.name;                             //Set the name

                    }
                // Cells are written back in save order, so entry n of the world string ends up at
                // Cells[n].
                CellGrid.Instance.Cells[index] = cell.GetComponent<Cell>(); //Assign the cell
                ++index;            //Update to next index
                }
            if (DataManager.Instance.ShowDebug) {
                Debug.Log("Done loading world");
                }
            this.succesfull = true;
            }
        catch (System.Exception e)
            {
            Debug.LogError(e);
            DataManager.Instance.Restart();
            this.succesfull = false;
            }
        }
    }
