/*
 * Runs the player car's side of a TCS round. Once the gameplay handler reports the game started,
 * each frame it turns rigidbody speed into km/h, drains energy, builds up over-speed coins, aims
 * arrow pointers at coins or arena AI cars, and counts down power-up timers. Trigger contacts
 * collect coins, batteries and power-ups, or end the round. Collisions damage arena AI cars or end
 * a highway run. Every scoring path adds to totalCoins, which OnDisable writes to PlayerPrefs,
 * while OnEnable first drops the car onto the ground under a wheel collider.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Player handler of the TCS system. Can be used with other vehicle controllers.
/// </summary>
public class TCS_PlayerHandler : MonoBehaviour {

    /// <summary>
    /// Cached in Awake. Its velocity gives speed, and its world centre of mass is where the
    /// near-miss rays start.
    /// </summary>
    Rigidbody rigid;
    /// <summary>
    /// Speed in km/h, computed as m/s times 3.6, so 25 m/s reads as 90.
    /// </summary>
    public float speed;

    /// <summary>
    /// Lowered by EnergyConsumption and raised by 33 for each Battery pickup.
    /// </summary>
    public float totalEnergy = 100;
    /// <summary>
    /// Energy lost per second of play, so the default 100 lasts 50 seconds at 2 per second with no
    /// batteries.
    /// </summary>
    public float energyConsumption = 2f;
    /// <summary>
    /// Coins earned this round from pickups, banked over-speed coins, near misses and the MagicBox.
    /// </summary>
    public int totalCoins;
    /// <summary>
    /// Part of totalCoins already added to the stored total.
    /// </summary>
    private int bankedCoins;

    /// <summary>
    /// Pending over-speed coins. They join totalCoins only when speed drops below the threshold or
    /// a highway crash ends the run.
    /// </summary>
    public int overSpeedCoins;
    /// <summary>
    /// Grows by 10 per second above the threshold and is rounded up, so even 0.05 s of over-speed
    /// gives 1 pending coin.
    /// </summary>
    private float overSpeedCoinsFloat;

    /// <summary>
    /// Name of the traffic car the left or right ray last hit. While set, a car is alongside, and
    /// losing it at speed counts a near miss.
    /// </summary>
    private string currentTrafficCarNameLeft;
    private string currentTrafficCarNameRight;

    /// <summary>
    /// Set by CheckNearMiss. combo falls back to 0 after 2 seconds with no near miss, while
    /// maxCombo keeps the highest combo reached.
    /// </summary>
    internal int nearMisses;
    internal int combo;
    internal int maxCombo;
    /// <summary>
    /// Seconds since the last near miss. It is reset to 0 by each near miss.
    /// </summary>
    private float comboTime;

    /// <summary>
    /// Arrow i points at CoinList[i] in free roam or at allAiCars[i] in arena mode.
    /// </summary>
    public Transform[] ArrowPointers;

    /// <summary>
    /// Set by the PU_Damage and PU_Speed triggers and cleared by Update after 5 seconds.
    /// </summary>
    public bool Power_DoubleDamage;
    public bool Power_DoubleSpeed;

    /// <summary>
    /// Count down from 5 while their flag is set, and are put back to 5 when they run out.
    /// </summary>
    private float Timer_Power_DoubleDamage;
    private float Timer_Power_DoubleSpeed;

    /// <summary>
    /// Its boost input and NoS are driven while Double Speed is active.
    /// </summary>
    RCC_CarControllerV3 cc;
    /// <summary>
    /// Found in the scene. Its PowerUp_Damage and PowerUp_Speed fill amounts show the time left on
    /// each power-up.
    /// </summary>
    PowerUps powerUps;


    /// <summary>
    /// Hides every arrow up front so only Update turns on the ones that have a target.
    /// </summary>
    void Awake() {

        rigid = GetComponent<Rigidbody>();

        for(int i = 0; i < ArrowPointers.Length; i++) {
            ArrowPointers[i].gameObject.SetActive(false);
        }

        cc = GetComponent<RCC_CarControllerV3>();

        powerUps = FindObjectOfType<PowerUps>();

    }

    /// <summary>
    /// Snaps the car to the ground each time the component is enabled, which happens after Awake
    /// and before Start.
    /// </summary>
    void OnEnable() {

        CheckGroundGap();

    }

    void Start() {

        // The start hint is shown only if a HitText exists in the scene.
        HitText hitText = FindObjectOfType<HitText>();

        if (hitText != null) {
            hitText.ShowText("Collect the coins!");
        }

    }

    void Update() {

        // Without a gameplay handler, or before the game starts, nothing below runs: energy,
        // over-speed coins and power-up timers all stay frozen.
        if (!TCS_GameplayHandler.Instance) {
            return;
        }

        if (!TCS_GameplayHandler.Instance.gameStarted)
            return;

        speed = rigid.velocity.magnitude * 3.6f;

        switch (TCS_GameplayHandler.Instance._gameType) {
            case TCS_GameplayHandler.GameType.freeRoamMode:

                // Arrows are updated only while the coin count fits the arrow count. With 12 coins
                // and 10 arrows they keep their last state.
                if(TCS_GameplayHandler.Instance.CoinList.Count <= ArrowPointers.Length) {

                    for (int i = 0; i < ArrowPointers.Length; i++) {

                        // Arrows with no matching coin, or whose coin entry is null, are hidden.
                        if (i < TCS_GameplayHandler.Instance.CoinList.Count && TCS_GameplayHandler.Instance.CoinList[i] != null) {

                            if (ArrowPointers[i].gameObject.activeSelf == false) {
                                ArrowPointers[i].gameObject.SetActive(true);
                            }

                            ArrowPointers[i].LookAt(TCS_GameplayHandler.Instance.CoinList[i].transform);
                            // Keeps only the yaw from LookAt and sets a local pitch of 90, so the
                            // arrow lies flat and turns only around its parent's vertical axis.
                            ArrowPointers[i].localEulerAngles = new Vector3(90, ArrowPointers[i].localEulerAngles.y, 0);

                        } else {

                            if(ArrowPointers[i].gameObject.activeSelf) {
                                ArrowPointers[i].gameObject.SetActive(false);
                            }

                        }

                    }

                }

                EnergyConsumption();

                // Above the threshold, coins keep building up. Dropping below it banks the
                // rounded-up amount once and shows it as points.
                if (speed >= TCS_Properties.Instance.minimumSpeedForOverSpeed) {

                    overSpeedCoinsFloat += Time.deltaTime * 10f;
                    overSpeedCoins = Mathf.CeilToInt(overSpeedCoinsFloat);

                } else {

                    if (overSpeedCoins != 0) {

                        totalCoins += overSpeedCoins;
                        TCS_Viewport.Instance.ShowPoints(overSpeedCoins);

                        overSpeedCoins = 0;
                        overSpeedCoinsFloat = 0f;

                    }

                }

                break;
            case TCS_GameplayHandler.GameType.highwayMode:

                // Highway mode drains energy and builds over-speed coins as free roam does, and
                // also scores near misses.
                EnergyConsumption();
                CheckNearMiss();

                if (speed >= TCS_Properties.Instance.minimumSpeedForOverSpeed) {

                    overSpeedCoinsFloat += Time.deltaTime * 10f;
                    overSpeedCoins = Mathf.CeilToInt(overSpeedCoinsFloat);

                } else {

                    if (overSpeedCoins != 0) {

                        totalCoins += overSpeedCoins;
                        TCS_Viewport.Instance.ShowPoints(overSpeedCoins);

                        overSpeedCoins = 0;
                        overSpeedCoinsFloat = 0f;

                    }

                }

                // CheckNearMiss puts comboTime back to 0 on each near miss, so combo only resets
                // after 2 seconds without one.
                comboTime += Time.deltaTime;

                if (comboTime >= 2) {
                    combo = 0;
                }

                break;

            case TCS_GameplayHandler.GameType.arenaMode:

                // Arrows beyond the AI car list are hidden. An arrow is turned on first, then
                // turned off again if its car is inactive, and the activeSelf check below skips
                // aiming it.
                for (int i = 0; i < ArrowPointers.Length; i++) {

                    if (i >= TCS_ArenaHandler.Instance.allAiCars.Count) {

                        ArrowPointers[i].gameObject.SetActive(false);
                        continue;

                    }

                    if (ArrowPointers[i].gameObject.activeSelf == false) {
                        ArrowPointers[i].gameObject.SetActive(true);
                    }

                    if(TCS_ArenaHandler.Instance.allAiCars[i].activeSelf == false) {
                        ArrowPointers[i].gameObject.SetActive(false); 
                    }

                    if (ArrowPointers[i].gameObject.activeSelf) {

                        ArrowPointers[i].LookAt(TCS_ArenaHandler.Instance.allAiCars[i].transform);
                        ArrowPointers[i].localEulerAngles = new Vector3(90, ArrowPointers[i].localEulerAngles.y, 0);


                    }

                }

                break;

        }

        // Power-ups tick in every game mode, after the mode switch. The fill is time left over 5,
        // so 2.5 s left shows half full.
        if(Power_DoubleDamage)
        {
            Timer_Power_DoubleDamage -= Time.deltaTime;
            powerUps.PowerUp_Damage.fillAmount = Timer_Power_DoubleDamage / 5;

            if(Timer_Power_DoubleDamage <= 0)
            {
                Timer_Power_DoubleDamage = 5;
                Power_DoubleDamage = false;
            }
        }

        if (Power_DoubleSpeed)
        {
            Timer_Power_DoubleSpeed -= Time.deltaTime;
            powerUps.PowerUp_Speed.fillAmount = Timer_Power_DoubleSpeed / 5;
            // Boost input is held at 2 every frame while active and set back to 1 only on expiry.
            cc._boostInput = 2;

            if (Timer_Power_DoubleSpeed <= 0)
            {
                cc._boostInput = 1;
                Timer_Power_DoubleSpeed = 5;
                Power_DoubleSpeed = false;
            }

            // NoS gains 2 per frame, not per second, while Double Speed lasts, capped at 100.
            cc.NoS += 2;
            if (cc.NoS > 100)
            {
                cc.NoS = 100;
            }
        }

    }

    void EnergyConsumption() {

        // Energy falls by energyConsumption per second of play. Reaching zero ends the round once,
        // because GameOver stops the game and Update stops calling this.
        totalEnergy -= energyConsumption * Time.deltaTime;

        // Clamped so energy never reads below zero.
        if (totalEnergy <= 0) {
            totalEnergy = 0;
            // DontRequireReceiver avoids an error when no component on this object handles
            // DisableController.
            transform.SendMessage("DisableController", SendMessageOptions.DontRequireReceiver);
            TCS_GameplayHandler.Instance.GameOver(TCS_GameplayHandler.GameOverState.OutOfBattery);
        }

    }

    /// <summary>
    /// Each tag check is a separate if. Collected pickups are deactivated so they cannot trigger a
    /// second time.
    /// </summary>
    void OnTriggerEnter(Collider col) {

        // If game not started, return.
        if (TCS_GameplayHandler.Instance && !TCS_GameplayHandler.Instance.gameStarted) {
            return;
        }

        // Arms a 5-second power-up and hides the pickup. A new pickup while one is active just
        // restarts the timer at 5.
        if (col.CompareTag("PU_Speed"))
        {
            Power_DoubleSpeed = true;
            Timer_Power_DoubleSpeed = 5;
            col.gameObject.SetActive(false);

            HitText hitText = FindObjectOfType<HitText>();
            hitText.ShowText("Double speed!");
        }

        if (col.CompareTag("PU_Damage"))
        {
            Power_DoubleDamage = true;
            Timer_Power_DoubleDamage = 5;
            col.gameObject.SetActive(false);

            HitText hitText = FindObjectOfType<HitText>();
            hitText.ShowText("Double damage!");
        }

        // A coin pickup adds its value, raises CoinsCollected, refreshes the coin text and plays
        // the earned-coin clip. It is then removed from CoinList so no arrow points at it anymore.
        if (col.CompareTag("TwentyFiveCoins")) {

            totalCoins += 25;
            TCS_Viewport.Instance.ShowPoints(25);
            col.gameObject.SetActive(false);

            TCS_GameplayHandler.Instance.CoinsCollected += 1;

            TCS_GameplayHandler.Instance.SetCoinText();

            RCC_CreateAudioSource.NewAudioSource(gameObject, TCS_Properties.Instance.earnedCoin.ToString(), 0f, 0f, .3f, TCS_Properties.Instance.earnedCoin, false, true, true);

            for (int i = 0; i < TCS_GameplayHandler.Instance.CoinList.Count; i++) {

                // Matches by instance ID, so only that exact coin object is removed from the list.
                if (col.gameObject.GetInstanceID() == TCS_GameplayHandler.Instance.CoinList[i].gameObject.GetInstanceID()) {

                    TCS_GameplayHandler.Instance.CoinList.RemoveAt(i);

                }

            }

            // The message shows when exactly 10 coins remain after this removal.
            if (TCS_GameplayHandler.Instance.CoinList.Count == 10) {

                HitText hitText = FindObjectOfType<HitText>();
                hitText.ShowText("10 Coins left!");

            }

        }

        // Same flow as the 25-coin pickup, worth 50.
        if (col.CompareTag("FiftyCoins")) {

            totalCoins += 50;
            TCS_Viewport.Instance.ShowPoints(50);
            col.gameObject.SetActive(false);

            TCS_GameplayHandler.Instance.CoinsCollected += 1;

            TCS_GameplayHandler.Instance.SetCoinText();

            RCC_CreateAudioSource.NewAudioSource(gameObject, TCS_Properties.Instance.earnedCoin.ToString(), 0f, 0f, .3f, TCS_Properties.Instance.earnedCoin, false, true, true);

            for (int i = 0; i < TCS_GameplayHandler.Instance.CoinList.Count; i++) {

                if (col.gameObject.GetInstanceID() == TCS_GameplayHandler.Instance.CoinList[i].gameObject.GetInstanceID()) {
                    
                    TCS_GameplayHandler.Instance.CoinList.RemoveAt(i);

                }

            }

            if (TCS_GameplayHandler.Instance.CoinList.Count == 10) {

                HitText hitText = FindObjectOfType<HitText>();
                hitText.ShowText("10 Coins left!");

            }

        }

        // Same flow as the 25-coin pickup, worth 100.
        if (col.CompareTag("HundredCoins")) {

            totalCoins += 100;
            TCS_Viewport.Instance.ShowPoints(100);
            col.gameObject.SetActive(false);

            TCS_GameplayHandler.Instance.CoinsCollected += 1;

            TCS_GameplayHandler.Instance.SetCoinText();

            RCC_CreateAudioSource.NewAudioSource(gameObject, TCS_Properties.Instance.earnedCoin.ToString(), 0f, 0f, .3f, TCS_Properties.Instance.earnedCoin, false, true, true);

            for (int i = 0; i < TCS_GameplayHandler.Instance.CoinList.Count; i++) {

                if (col.gameObject.GetInstanceID() == TCS_GameplayHandler.Instance.CoinList[i].gameObject.GetInstanceID()) {
                    
                    TCS_GameplayHandler.Instance.CoinList.RemoveAt(i);

                }

            }

            if (TCS_GameplayHandler.Instance.CoinList.Count == 10) {

                HitText hitText = FindObjectOfType<HitText>();
                hitText.ShowText("10 Coins left!");

            }

        }

        // Same flow as the 25-coin pickup, worth 500.
        if (col.CompareTag("FiveHundredCoins")) {

            totalCoins += 500;
            TCS_Viewport.Instance.ShowPoints(500);
            col.gameObject.SetActive(false);

            TCS_GameplayHandler.Instance.CoinsCollected += 1;

            TCS_GameplayHandler.Instance.SetCoinText();

            RCC_CreateAudioSource.NewAudioSource(gameObject, TCS_Properties.Instance.earnedCoin.ToString(), 0f, 0f, .3f, TCS_Properties.Instance.earnedCoin, false, true, true);

            for (int i = 0; i < TCS_GameplayHandler.Instance.CoinList.Count; i++) {

                if (col.gameObject.GetInstanceID() == TCS_GameplayHandler.Instance.CoinList[i].gameObject.GetInstanceID()) {
                    
                    TCS_GameplayHandler.Instance.CoinList.RemoveAt(i);

                }

            }

            if (TCS_GameplayHandler.Instance.CoinList.Count == 10) {

                HitText hitText = FindObjectOfType<HitText>();
                hitText.ShowText("10 Coins left!");

            }

        }

        // Adds 33 energy, hides the battery and plays the energy clip.
        if(col.CompareTag("Battery")){

            totalEnergy += 33f;

            col.gameObject.SetActive(false);

            RCC_CreateAudioSource.NewAudioSource(gameObject, TCS_Properties.Instance.energyBuzz.ToString(),  0f, 0f, 1f, TCS_Properties.Instance.energyBuzz, false, true, true);

        }

        // Touching a DeadZone disables control and ends the round as GameOver.
        if (col.CompareTag("DeadZone")) {
            transform.SendMessage("DisableController", SendMessageOptions.DontRequireReceiver);
            TCS_GameplayHandler.Instance.GameOver(TCS_GameplayHandler.GameOverState.GameOver);
        }

        // Gives 5000 coins and ends the round as a Win. It does not touch CoinsCollected or
        // CoinList.
        if(col.CompareTag("MagicBox")){

            totalCoins += 5000;
            TCS_Viewport.Instance.ShowPoints(5000);
            col.gameObject.SetActive(false);

            RCC_CreateAudioSource.NewAudioSource(gameObject, TCS_Properties.Instance.earnedCoin.ToString(), 0f, 0f, .3f, TCS_Properties.Instance.earnedCoin, false, true, true);

            transform.SendMessage("DisableController", SendMessageOptions.DontRequireReceiver);
            TCS_GameplayHandler.Instance.GameOver(TCS_GameplayHandler.GameOverState.Win);

        }

    }

    /// <summary>
    /// Casts a 1.25 m ray to each side from the world centre of mass. A non-trigger traffic-layer
    /// hit records that car's name. When a later frame's ray misses, or hits only a trigger, a
    /// recorded car counts as a near miss if speed is above the threshold; otherwise the name is
    /// cleared. A non-trigger hit on another layer leaves the name unchanged.
    /// </summary>
    void CheckNearMiss() {

        Debug.DrawRay(transform.TransformPoint(rigid.centerOfMass), -transform.right * 1.25f, Color.white);
        Debug.DrawRay(transform.TransformPoint(rigid.centerOfMass), transform.right * 1.25f, Color.white);

        RaycastHit hit;

        if (Physics.Raycast(transform.TransformPoint(rigid.centerOfMass), -transform.right, out hit, 1.25f) && !hit.collider.isTrigger) {

            if (hit.transform.gameObject.layer == LayerMask.NameToLayer(TCS_Properties.Instance.trafficCarsLayer)) {
                currentTrafficCarNameLeft = hit.transform.name;
            }

        } else if (currentTrafficCarNameLeft != null && speed > TCS_Properties.Instance.minimumSpeedForOverSpeed) {

            nearMisses++;
            combo++;
            comboTime = 0f;

            if (maxCombo <= combo)
                maxCombo = combo;

            RCC_CreateAudioSource.NewAudioSource(gameObject, TCS_Properties.Instance.nearMissAudioClip.name, 0f, 0f, .25f, TCS_Properties.Instance.nearMissAudioClip, false, true, true);
            // The award is 100 × clamp(combo / 1.5, 1, 20). Combo 1 gives 100, combo 3 gives 200,
            // combo 4 gives 266 after truncation, and combo 30 or more gives 2000.
            TCS_Viewport.Instance.ShowPoints((int)(100f * Mathf.Clamp(combo / 1.5f, 1f, 20f)));
            totalCoins += (int)(100f * Mathf.Clamp(combo / 1.5f, 1f, 20f));

            currentTrafficCarNameLeft = null;

        } else {

            currentTrafficCarNameLeft = null;

        }

        // The right side follows the same rules with its own recorded name, so passing cars on
        // both sides in one frame can score twice.
        if (Physics.Raycast(transform.TransformPoint(rigid.centerOfMass), transform.right, out hit, 1.25f) && !hit.collider.isTrigger) {

            if (hit.transform.gameObject.layer == LayerMask.NameToLayer(TCS_Properties.Instance.trafficCarsLayer)) {
                currentTrafficCarNameRight = hit.transform.name;
            }

        } else if (currentTrafficCarNameRight != null && speed > TCS_Properties.Instance.minimumSpeedForOverSpeed) {

            nearMisses++;
            combo++;
            comboTime = 0f;

            if (maxCombo <= combo)
                maxCombo = combo;

            RCC_CreateAudioSource.NewAudioSource(gameObject, TCS_Properties.Instance.nearMissAudioClip.name, 0f, 0f, .25f, TCS_Properties.Instance.nearMissAudioClip, false, true, true);
            TCS_Viewport.Instance.ShowPoints((int)(100f * Mathf.Clamp(combo / 1.5f, 1f, 20f)));
            totalCoins += (int)(100f * Mathf.Clamp(combo / 1.5f, 1f, 20f));

            currentTrafficCarNameRight = null;

        } else {

            currentTrafficCarNameRight = null;

        }

    }

    /// <summary>
    /// Adds this round's coins to the stored total. Coins banked by an earlier disable are not
    /// added again.
    /// </summary>
    void OnDisable() {

        // GetInt returns 0 when the key is absent. With 300 coins the first disable stores +300
        // and banks 300; earning 50 more before the next disable adds only 50.
        int playerCoins = PlayerPrefs.GetInt("PlayerCoins");
        PlayerPrefs.SetInt("PlayerCoins", playerCoins + totalCoins - bankedCoins);
        bankedCoins = totalCoins;

    }

    /// <summary>
    /// Impacts with a relative speed under 5 m/s are ignored in every mode.
    /// </summary>
    void OnCollisionEnter(Collision col) {

        if (col.relativeVelocity.magnitude < 5f)
            return;

        // If game not started, return.
        if (TCS_GameplayHandler.Instance && !TCS_GameplayHandler.Instance.gameStarted) {
            return;
        }

        if (TCS_GameplayHandler.Instance && TCS_GameplayHandler.Instance._gameType == TCS_GameplayHandler.GameType.arenaMode && col.transform.CompareTag("AiCar") ) {
            var aiCar = col.transform.GetComponent<RCC_AICarController>();
            // Damage is the relative speed truncated to an int, taken a second time under Double
            // Damage, so a 12.7 m/s hit costs 12, or 24.
            aiCar.CarHealth -= (int)col.relativeVelocity.magnitude;
            if (Power_DoubleDamage)
            {
                aiCar.CarHealth -= (int)col.relativeVelocity.magnitude;
            }
            if (aiCar.CarHealth <=0 )
            {
                aiCar.KillCar();
                
                // The current level's AI car count minus the arena's died counter. The message
                // shows this value minus one.
                int carsLeft = TCS_ArenaHandler.Instance.Levels[TCS_GameplayHandler.Instance.CurrentLevel].AiCars.Length - TCS_ArenaHandler.Instance.diedAICars;

                HitText hitText = FindObjectOfType<HitText>();
                // No message is shown when carsLeft - 1 is zero or less.
                if (carsLeft - 1 > 0) 
                {
                    hitText.ShowText("Cars left: " + (carsLeft - 1));
                }
            }

            Debug.Log("impact: " + col.relativeVelocity.magnitude);
            // Each band from 5 upward spawns the same spark effect at the first contact point, so
            // every arena hit that reaches here spawns sparks.
            if (col.relativeVelocity.magnitude > 20f)
            {
                TCS_ArenaHandler.Instance.SpawnSparkPS(col.contacts[0].point);
            }
            else if (col.relativeVelocity.magnitude > 15f)
            {
                TCS_ArenaHandler.Instance.SpawnSparkPS(col.contacts[0].point);
            }
            else if (col.relativeVelocity.magnitude > 10f)
            {
                TCS_ArenaHandler.Instance.SpawnSparkPS(col.contacts[0].point);
            }
            else if (col.relativeVelocity.magnitude >= 5f)
            {
                TCS_ArenaHandler.Instance.SpawnSparkPS(col.contacts[0].point);
            }
        }

        // Highway crashes check the literal "TrafficCar" layer rather than the configured traffic
        // layer. Pending over-speed coins are banked before the controller and engine are disabled
        // and the round ends.
        if (TCS_GameplayHandler.Instance && TCS_GameplayHandler.Instance._gameType == TCS_GameplayHandler.GameType.highwayMode && col.gameObject.layer == LayerMask.NameToLayer("TrafficCar")) {

            totalCoins += overSpeedCoins;
            overSpeedCoins = 0;
            overSpeedCoinsFloat = 0f;

            transform.SendMessage("DisableController", SendMessageOptions.DontRequireReceiver);
            transform.SendMessage("DisableEngine", SendMessageOptions.DontRequireReceiver);


            TCS_GameplayHandler.Instance.GameOver(TCS_GameplayHandler.GameOverState.GameOver);

        }

    }

    /// <summary>
    /// Measures the vertical gap between the car root and the first child wheel collider. It then
    /// casts up to 10 m down from that wheel and puts the root at the hit height plus that gap, the
    /// wheel radius and half the suspension distance. With a hit at 0, a 0.3 gap, 0.35 radius and
    /// 0.2 suspension, the root goes to 0.75. With no hit, the car stays where it is.
    /// </summary>
    void CheckGroundGap() {

        WheelCollider FrontLeft = GetComponentInChildren<WheelCollider>();

        float carToWheelDistance = Vector3.Distance(new Vector3(0, transform.position.y, 0), new Vector3(0, FrontLeft.transform.position.y, 0));

        RaycastHit hit;

        if (Physics.Raycast(FrontLeft.transform.position, -Vector3.up, out hit, 10f)) {

            transform.position = new Vector3(transform.position.x, hit.point.y + carToWheelDistance + FrontLeft.radius + FrontLeft.suspensionDistance / 2, transform.position.z);

        }

    }

}
