// The host's scene builders: the game's three scenes (MainMenu, MainScene, Highscore) built from
// code, with the prefabs and objects that the scripts' inspector fields call for, wired as the
// inspector would. Art is not rebuilt: renderers, lights, sounds and particles are blank holders.
using System;
using ItemPool;
using ObjectPool;
using ObjectPool.Projectiles;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Builds each scene object by object: Build creates the objects of one scene, ConfigureProject
    /// sets the input buttons and layer collisions once. Prefabs such as projectiles, effects, the
    /// ship and the asteroids are ordinary objects that the main scene creates inside
    /// Engine.Assets(), and every component field is wired directly after AddComponent.
    /// </summary>
    public static class Scenes
    {
        // The layers of the project settings and which of them collide.
        public const int PlayerShipLayer = 8;
        /// <summary>
        /// Layers 8 to 11 are the first of Unity's user layers; the collision rules between them
        /// are set in ConfigureProject.
        /// </summary>
        public const int PlayerProjectileLayer = 9;
        public const int AsteroidLayer = 10;
        public const int GuiLayer = 11;

        // Where the GUI colliders of the menus and the shop lie, away from the level.
        private static readonly Vector3 MenuStage = new Vector3(-500, 0, -500);
        /// <summary>
        /// Both stages lie hundreds of units from the origin, where the level's objects are made,
        /// and 200 units apart from each other in x and in z.
        /// </summary>
        private static readonly Vector3 ShopStage = new Vector3(-300, 0, -300);

        /// <summary>
        /// The project settings: the input manager's virtual buttons and the layer collision matrix.
        /// </summary>
        public static void ConfigureProject()
        {
            // UseItem2 answers to two keys, Alpha2 and Space; the other two virtual buttons to one
            // key each.
            Input.VirtualButtons["UseItem1"] = new[] { KeyCode.Alpha1 };
            Input.VirtualButtons["UseItem2"] = new[] { KeyCode.Alpha2, KeyCode.Space };
            Input.VirtualButtons["UseItem3"] = new[] { KeyCode.Alpha3 };
            // The player ship passes through its own shots, and shots pass through one another.
            Physics.IgnoreLayerCollision(PlayerShipLayer, PlayerProjectileLayer, true);
            Physics.IgnoreLayerCollision(PlayerProjectileLayer, PlayerProjectileLayer, true);
            // The loop covers all 32 layers, GuiLayer included, so colliders on GuiLayer collide
            // with nothing and only mark places.
            for (int layer = 0; layer < 32; layer++)
                Physics.IgnoreLayerCollision(GuiLayer, layer, true);
        }

        public static void Build(string sceneName)
        {
            // Any scene name other than these three throws ArgumentException.
            switch (sceneName)
            {
                case "MainMenu": BuildMainMenu(); break;
                case "MainScene": BuildMainScene(); break;
                case "Highscore": BuildHighscore(); break;
                default: throw new ArgumentException("The game has no scene named " + sceneName);
            }
        }

        #region Building blocks
        private static GameObject Make(string name, Vector3 position, Transform parent = null)
        {
            // The parent is attached first and the position set afterwards as a world position, so
            // the given coordinates are where the object ends up, e.g. FrontSlot at (0, 0, 1.2)
            // under a ship made at the origin.
            GameObject gameObject = new GameObject(name);
            if (parent != null)
                gameObject.transform.parent = parent;
            gameObject.transform.position = position;
            return gameObject;
        }

        private static SphereCollider Sphere(GameObject gameObject, float radius)
        {
            SphereCollider sphere = gameObject.AddComponent<SphereCollider>();
            // The radius is in the object's own units; Make leaves every object at the default
            // scale.
            sphere.radius = radius;
            return sphere;
        }

        /// <summary>
        /// A camera looking straight down from the given height over the point.
        /// </summary>
        private static Camera DownCamera(string name, Vector3 over, float height, Transform parent = null)
        {
            // The camera sits height units above over, e.g. at (-500, 10, -500) for the menu
            // camera; Euler(90, 0, 0) turns its forward from +z to -y, so it looks down on the XZ
            // plane the game is laid out on.
            GameObject gameObject = Make(name, over + new Vector3(0, height, 0), parent);
            gameObject.transform.rotation = Quaternion.Euler(90, 0, 0);
            return gameObject.AddComponent<Camera>();
        }

        /// <summary>
        /// A collider that only marks where a GUI area is drawn.
        /// </summary>
        private static Collider GuiArea(string name, Vector3 position, float width, float depth)
        {
            GameObject gameObject = Make(name, position);
            gameObject.layer = GuiLayer;
            BoxCollider box = gameObject.AddComponent<BoxCollider>();
            // The box is width by depth in x and z and thin in y, matching a top-down camera's
            // view, and as a trigger on GuiLayer it takes part in no physics.
            box.size = new Vector3(width, 0.1f, depth);
            box.isTrigger = true;
            return box;
        }

        private static FadeObject Sign(string name, Vector3 position)
        {
            // A renderer for the sign's look, and the FadeObject is returned so the caller can
            // hand it to a GUI script.
            GameObject gameObject = Make(name, position);
            gameObject.AddComponent<Renderer>();
            return gameObject.AddComponent<FadeObject>();
        }

        private static AudioSource Sound(GameObject gameObject)
        {
            AudioSource audio = gameObject.AddComponent<AudioSource>();
            // Each source gets its own new clip, so every sound has one assigned when a script
            // plays it.
            audio.clip = new AudioClip();
            return audio;
        }

        private static T LevelObjectPrefab<T>(string name, int layer, float radius) where T : LevelObject
        {
            // Every level-object prefab is made the same way: a sphere collider of the given
            // radius, a rigidbody and the component T.
            GameObject gameObject = Make(name, Vector3.zero);
            gameObject.layer = layer;
            Sphere(gameObject, radius);
            // Freezing Y keeps the body on the flat game plane however forces push it.
            gameObject.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionY;
            T levelObject = gameObject.AddComponent<T>();
            levelObject.LevelObjectPrefabReference = gameObject.transform;
            return levelObject;
        }
        #endregion

        #region Effects
        /// <summary>
        /// An explosion: damage (if any) and push in a radius, a growing shockwave, light, sound and
        /// particles, gone after two seconds.
        /// </summary>
        private static Transform Explosion(string name, float radius, int damage)
        {
            GameObject explosion = Make(name, Vector3.zero);
            // With damage 0, as for AsteroidExplosion, the explosion only pushes and shows its
            // effects.
            if (damage > 0)
            {
                ExplosionDamage explosionDamage = explosion.AddComponent<ExplosionDamage>();
                explosionDamage.Radius = radius;
                explosionDamage.Damage = damage;
                explosionDamage.DamageSource = "player";
            }
            ExplosionForce explosionForce = explosion.AddComponent<ExplosionForce>();
            // The push reaches twice the damage radius: SmallExplosion damages within 2 and pushes
            // within 4.
            explosionForce.Radius = radius * 2;
            explosionForce.Power = 3;
            Sound(explosion);
            explosion.AddComponent<AudioRandomPitch>().base_pitch = 1;
            explosion.GetComponent<AudioRandomPitch>().random_amount = 0.1f;
            explosion.AddComponent<AudioRandomSound>().random_sounds = new[] { new AudioClip(), new AudioClip() };
            explosion.AddComponent<Light>();
            LightFadeFromTo lightFade = explosion.AddComponent<LightFadeFromTo>();
            // The light falls from 8 to 0 within one second, well before the object goes after
            // two.
            lightFade.FadeFromValue = 8;
            lightFade.FadeToValue = 0;
            lightFade.FadeToTime = 1;
            explosion.AddComponent<AutomaticallyDestroy>().timedDestructionDelay = 2;

            GameObject shockwave = Make("Shockwave", Vector3.zero, explosion.transform);
            shockwave.AddComponent<Renderer>();
            // The shockwave's size equals the damage radius, so for the ship's wreck it is 3 on
            // each axis.
            shockwave.AddComponent<ExplosionShockwaveEffect>().size = new Vector3(radius, radius, radius);
            shockwave.AddComponent<FadeObject>();

            GameObject sparks = Make("Sparks", Vector3.zero, explosion.transform);
            sparks.AddComponent<ParticleEmitter>();
            sparks.AddComponent<ParticleAnimator>().autodestruct = true;
            StopEmittingParticlesTimed stopEmitting = sparks.AddComponent<StopEmittingParticlesTimed>();
            stopEmitting.Time = 0.3f;
            // The sparks stop emitting after 0.3 seconds and detach; their own DestroyAfter of 2
            // seconds ends them.
            stopEmitting.Detach = true;
            sparks.AddComponent<ParticleController>();
            sparks.AddComponent<DestroyAfter>().lifetime = 2;
            return explosion.transform;
        }

        /// <summary>
        /// A short flash where a shot hits.
        /// </summary>
        private static Transform Flash(string name)
        {
            GameObject flash = Make(name, Vector3.zero);
            flash.AddComponent<Light>();
            flash.AddComponent<ParticleEmitter>();
            // The flash lasts half a second; BuildMainScene lengthens its RespawnCountdown copy to
            // ten.
            flash.AddComponent<DestroyAfter>().lifetime = 0.5f;
            return flash.transform;
        }

        /// <summary>
        /// Pieces of a wreck, spawned around the place where the ship died.
        /// </summary>
        private static Transform Wreck(Transform debris)
        {
            // The wreck is a damaging explosion of radius 3 and damage 2, pushing within 6, with
            // six debris pieces spread over 2 units in x and z around it.
            Transform wreck = Explosion("ShipDeathEffect", 3, 2);
            InstantiateObjectsInRadius pieces = wreck.gameObject.AddComponent<InstantiateObjectsInRadius>();
            pieces.NumberOfSpawnedObjects = 6;
            pieces.SpawnRadius = new Vector3(2, 0, 2);
            pieces.ObjectsToSpawn = new[] { debris };
            return wreck;
        }

        private static Transform Debris()
        {
            GameObject debris = Make("Debris", Vector3.zero);
            // Debris sits on GuiLayer with a trigger collider, so the pieces fly and spin without
            // hitting anything, and go after three seconds.
            debris.layer = GuiLayer;
            Sphere(debris, 0.2f).isTrigger = true;
            debris.AddComponent<Rigidbody>();
            ApplyRandomVelocity randomVelocity = debris.AddComponent<ApplyRandomVelocity>();
            randomVelocity.randomVeloctiy = new Vector3(3, 0, 3);
            randomVelocity.randomAngularVelocity = new Vector3(2, 2, 2);
            debris.AddComponent<DestroyAfter>().lifetime = 3;
            return debris.transform;
        }

        /// <summary>
        /// The wormhole at the level centre: it pushes things away and arcs lightning at them.
        /// </summary>
        private static Transform Wormhole()
        {
            GameObject wormhole = Make("Wormhole", Vector3.zero);
            wormhole.layer = GuiLayer;
            GravitationalPush push = wormhole.AddComponent<GravitationalPush>();
            push.range = 6;
            push.MaxForce = 2;
            push.ForceMultiplier = 1;
            push.MinimumRange = 1;
            wormhole.AddComponent<RotateObject>().rotation_axis = Vector3.up;
            wormhole.GetComponent<RotateObject>().rotation_speed = 30;
            LightingEffectSpawner lightning = wormhole.AddComponent<LightingEffectSpawner>();
            // LightingRange and the push range are both 6, so lightning reaches as far as the
            // push.
            lightning.LightingRange = 6;
            lightning.effectPrefab = LightningBoltPrefab();
            return wormhole.transform;
        }

        private static Transform LightningBoltPrefab()
        {
            GameObject bolt = Make("Lightning", Vector3.zero);
            bolt.AddComponent<ParticleEmitter>();
            Lightning lightning = bolt.AddComponent<Lightning>();
            // One child, LightningEnd, is the target of Lightning, LightingTarget, LightningBolt
            // and the line helper alike, so all of them aim at the same point.
            GameObject end = Make("LightningEnd", Vector3.zero, bolt.transform);
            lightning.EffectTarget = end.transform;
            lightning.ZigDeviation = 0.3f;
            lightning.EndLight = end.AddComponent<Light>();
            LightingTarget target = bolt.AddComponent<LightingTarget>();
            target.target = end.transform;
            bolt.AddComponent<LightningBolt>().target = end.transform;
            LineRendererHelper line = bolt.AddComponent<LineRendererHelper>();
            line.lineRenderer = bolt.AddComponent<LineRenderer>();
            line.targetTransform = end.transform;
            line.scaleDirection = new Vector2(1, 0);
            line.scaleFactor = 1;
            return bolt.transform;
        }
        #endregion

        #region Projectiles and items
        private static ProjectileBase Projectile(string name, float speed, float lifeTime)
        {
            // Projectiles are spheres of radius 0.2 on PlayerProjectileLayer, so they pass through
            // the player ship and each other.
            ProjectileBase projectile = LevelObjectPrefab<ProjectileBase>(name, PlayerProjectileLayer, 0.2f);
            // The start velocity runs along local z, the side where the ship's front slot sits;
            // LaserBolt at 25 for 1.2 seconds covers about 30 units.
            projectile.InitialVelocity = new Vector3(0, 0, speed);
            projectile.LifeTime = lifeTime;
            projectile.LifeTimeRandomAmount = 0.1f;
            projectile.MaxSpeedOfRigidbody = 60;
            GameObject trail = Make("Trail", Vector3.zero, projectile.transform);
            trail.AddComponent<ParticleEmitter>();
            trail.AddComponent<ParticleAnimator>().autodestruct = true;
            // The trail outlives the projectile by two seconds, e.g. 3.2 seconds for LaserBolt.
            trail.AddComponent<DestroyAfter>().lifetime = lifeTime + 2;
            projectile.EffectParticles = new[] { trail.GetComponent<ParticleEmitter>() };
            return projectile;
        }

        private static T Weapon<T>(string name, int price, int heat, string description, Transform projectile) where T : RigidbodyBasedWeapon
        {
            GameObject weapon = Make(name, Vector3.zero);
            T item = weapon.AddComponent<T>();
            // The object name doubles as NameValue; every weapon gets its own 64 by 64 picture and
            // the projectile prefab it fires.
            item.NameValue = name;
            item.PriceValue = price;
            item.HeatGeneratedValue = heat;
            item.DescriptionValue = description;
            item.PictureValue = new Texture2D(64, 64);
            item.ProjectileReference = projectile;
            return item;
        }

        /// <summary>
        /// One field per item, handed to the item lists of GameLogicCoreInterface in
        /// BuildMainScene.
        /// </summary>
        private class Armoury
        {
            public Item Laser, Shotgun, Rockets, ClusterBomb, Missile, Mine;
        }

        private static Armoury BuildArmoury()
        {
            Armoury armoury = new Armoury();
            // One hit flash and one small explosion serve as the effect prefab of several
            // projectiles.
            Transform hitFlash = Flash("HitFlash");
            Transform smallExplosion = Explosion("SmallExplosion", 2, 1);

            ProjectileBase bolt = Projectile("LaserBolt", 25, 1.2f);
            bolt.gameObject.AddComponent<PropertyDirectDamage>().Damage = 1;
            bolt.gameObject.AddComponent<PropertyEffectOnObjectHit>().Effect = hitFlash;
            armoury.Laser = Weapon<GenericProjectileWeapon>("Laser", 300, 4, "A fast bolt that hits one target.", bolt.transform);

            // The pellet is also the sub-ammo of the cluster bomb and the missile.
            ProjectileBase pellet = Projectile("Pellet", 20, 0.6f);
            pellet.gameObject.AddComponent<PropertyDirectDamage>().Damage = 1;
            pellet.gameObject.AddComponent<PropertyEffectOnLifeTimeEnd>().Effect = hitFlash;
            GenericMultiProjectileWeapon shotgun = Weapon<GenericMultiProjectileWeapon>("Shotgun", 500, 10, "Five pellets with a wide spread.", pellet.transform);
            // Five pellets share a spread of 15 on the y axis, the one the ship turns about on the
            // flat plane.
            shotgun.NumberOfProjectiles = 5;
            shotgun.WeaponSpread = new Vector3(0, 15, 0);
            armoury.Shotgun = shotgun;

            ProjectileBase rocket = Projectile("Rocket", 12, 2);
            // Rockets explode with radius 2 both on hitting something and at the end of their
            // life, with the small explosion as effect in both cases.
            rocket.gameObject.AddComponent<PropertyExplodeOnObjectHit>().Radius = 2;
            rocket.gameObject.AddComponent<PropertyEffectOnObjectHit>().Effect = smallExplosion;
            PropertyExplodeOnLifeTimeEnd rocketEnd = rocket.gameObject.AddComponent<PropertyExplodeOnLifeTimeEnd>();
            rocketEnd.Radius = 2;
            rocket.gameObject.AddComponent<PropertyEffectOnLifeTimeEnd>().Effect = smallExplosion;
            GenericMultiProjectileWeapon rockets = Weapon<GenericMultiProjectileWeapon>("Rocket Salvo", 800, 15, "Three rockets, one after the other, that explode on impact.", rocket.transform);
            rockets.NumberOfProjectiles = 3;
            // With a 0.15 second delay, the three rockets leave within 0.3 seconds of the first.
            rockets.SpawnDelay = 0.15f;
            rockets.WeaponSpread = new Vector3(0, 5, 0);
            armoury.Rockets = rockets;

            ProjectileBase cluster = Projectile("ClusterBomb", 10, 1);
            // The cluster bomb bursts into six pellets when its life ends and into four when it
            // hits something.
            cluster.gameObject.AddComponent<PropertyDirectDamage>().Damage = 2;
            PropertyReleaseSubAmmoOnLifetimeEnd clusterEnd = cluster.gameObject.AddComponent<PropertyReleaseSubAmmoOnLifetimeEnd>();
            clusterEnd.SubAmmo = pellet;
            clusterEnd.NumberOfProjectiles = 6;
            clusterEnd.WeaponSpread = new Vector3(1, 0, 1);
            PropertyReleaseSubAmmoOnObjectHit clusterHit = cluster.gameObject.AddComponent<PropertyReleaseSubAmmoOnObjectHit>();
            clusterHit.SubAmmo = pellet;
            clusterHit.NumberOfProjectiles = 4;
            // The thrust that MissileSeekTarget holds back at first, then steers toward its target.
            cluster.gameObject.AddComponent<ConstantForce>().relativeForce = new Vector3(0, 0, 8);
            cluster.gameObject.AddComponent<MissileSeekTarget>().ProjectileReference = cluster;
            armoury.ClusterBomb = Weapon<GenericProjectileWeapon>("Cluster Bomb", 1200, 20, "Bursts into pellets.", cluster.transform);

            // The missile starts slow, at 4, and gains speed from its thrust of 8 along local z
            // during a life of up to 6 seconds, with MaxSpeedOfRigidbody 60 as for every
            // projectile.
            ProjectileBase missile = Projectile("Missile", 4, 6);
            missile.gameObject.AddComponent<ConstantForce>().relativeForce = new Vector3(0, 0, 8);
            missile.gameObject.AddComponent<PropertyTargetSeeking>().TrackingForceMultiplier = 0.3f;
            // Farther than an asteroid's contact distance (1.6 + 0.2), so it blows up before it hits.
            missile.gameObject.AddComponent<PropertySelfDestructOnProximityToTarget>().SelfDestructDistance = 3;
            // At its self-destruct it explodes with radius 3, shows the small explosion and
            // releases three pellets.
            missile.gameObject.AddComponent<PropertyExplodeOnSelfDestruct>().Radius = 3;
            missile.gameObject.AddComponent<PropertyEffectOnSelfDestruct>().Effect = smallExplosion;
            PropertyReleaseSubAmmoOnSelfDestruct missileSubAmmo = missile.gameObject.AddComponent<PropertyReleaseSubAmmoOnSelfDestruct>();
            missileSubAmmo.SubAmmo = pellet;
            missileSubAmmo.NumberOfProjectiles = 3;
            missile.gameObject.AddComponent<PropertyDirectDamage>().Damage = 2;
            // LookToVelocity turns the missile toward its rigidbody's velocity, smoothed over 0.2
            // seconds.
            missile.gameObject.AddComponent<LookToVelocity>().observedRigidbody = missile.rigidbody;
            missile.GetComponent<LookToVelocity>().lookX = true;
            missile.GetComponent<LookToVelocity>().lookZ = true;
            missile.GetComponent<LookToVelocity>().smoothTime = 0.2f;
            armoury.Missile = Weapon<GenericProjectileWeapon>("Homing Missile", 1500, 25, "Seeks the nearest asteroid and blows up near it.", missile.transform);

            // The older projectile family: a mine that bursts into shrapnel.
            GenericProjectile shrapnel = LevelObjectPrefab<GenericProjectile>("Shrapnel", PlayerProjectileLayer, 0.2f);
            shrapnel.InitialVelocity = new Vector3(0, 0, 15);
            shrapnel.LifeTime = 0.5f;
            shrapnel.Damage = 1;
            shrapnel.OnCollisionEffect = hitFlash;
            // These two use empty arrays where the newer projectiles get a trail emitter.
            shrapnel.EffectParticles = new ParticleEmitter[0];
            GenericSubAmmoProjectile mine = LevelObjectPrefab<GenericSubAmmoProjectile>("Mine", PlayerProjectileLayer, 0.4f);
            mine.InitialVelocity = new Vector3(0, 0, 1);
            mine.LifeTime = 3;
            mine.Damage = 1;
            mine.OnCollisionEffect = smallExplosion;
            mine.EffectParticles = new ParticleEmitter[0];
            mine.SubAmmo = shrapnel;
            mine.NumberOfProjectiles = 8;
            mine.WeaponSpread = new Vector3(1, 0, 1);
            GameObject mineLayer = Make("Mine Layer", Vector3.zero);
            // The mine layer is a DummyItem, not a RigidbodyBasedWeapon, so Weapon<T> does not
            // apply; its mine goes into the field test and it gets no picture.
            DummyItem mineItem = mineLayer.AddComponent<DummyItem>();
            mineItem.NameValue = "Mine Layer";
            mineItem.PriceValue = 600;
            mineItem.HeatGeneratedValue = 5;
            mineItem.DescriptionValue = "Drops a mine that bursts into shrapnel.";
            mineItem.test = mine.transform;
            armoury.Mine = mineItem;
            return armoury;
        }
        #endregion

        #region Ship, asteroids and the camera rig
        private static global::PlayerShip ShipPrefab(Transform deathEffect)
        {
            // global:: names the PlayerShip type of the global namespace, which differs from the
            // ObjectPool.PlayerShip that Program looks up.
            global::PlayerShip ship = LevelObjectPrefab<global::PlayerShip>("PlayerShip", PlayerShipLayer, 1);
            GameObject shipObject = ship.gameObject;
            shipObject.rigidbody.drag = 0.2f;
            // The speed cap of 15 is also the top of the engine sound's velocity range below.
            ship.MaxSpeedOfRigidbody = 15;
            ship.EffectOnDeath = deathEffect;
            // Slots and their positions are in the same order: front at +z, then left and right at
            // x -0.8 and 0.8.
            ship.ShipItemSlots = new[] { ShipItemSlot.front, ShipItemSlot.left, ShipItemSlot.right };
            ship.ShipItemSlotPositions = new[]
            {
                Make("FrontSlot", new Vector3(0, 0, 1.2f), shipObject.transform).transform,
                Make("LeftSlot", new Vector3(-0.8f, 0, 0.3f), shipObject.transform).transform,
                Make("RightSlot", new Vector3(0.8f, 0, 0.3f), shipObject.transform).transform
            };
            ship.ShieldEffect = Make("Shield", Vector3.zero, shipObject.transform);
            ship.ShieldEffect.AddComponent<Renderer>();
            // The shield's child object is kept from tilting about x and z.
            ConstrainRotation constrain = ship.ShieldEffect.AddComponent<ConstrainRotation>();
            constrain.constrain_x = true;
            constrain.constrain_z = true;
            ship.ShieldActivationEffect = Flash("ShieldUpFlash");
            ship.ShieldDeactivationEffect = Flash("ShieldDownFlash");
            ship.ShieldHitEffect = Flash("ShieldHitFlash");
            ship.ShieldDownRechargeTime = 5;
            ship.ShieldUpRechargeIntervall = 1;
            ship.ShieldUpRechargeIntervallLifepointGain = 1;
            ship.ShieldMaxLifepoints = 3;

            Sound(shipObject);
            VelocityDependentSound engineSound = shipObject.AddComponent<VelocityDependentSound>();
            engineSound.audioClip = new AudioClip();
            engineSound.minVelocity = 1;
            // Between speeds 1 and 15 the engine sound's volume ranges over 0.1 to 0.8.
            engineSound.maxVelocity = 15;
            engineSound.minVolume = 0.1f;
            engineSound.maxVolume = 0.8f;
            SpawnEffectOnCollision bump = shipObject.AddComponent<SpawnEffectOnCollision>();
            // Collisions reuse the shield hit flash, with threshold 1 and a half-second cooldown
            // between flashes.
            bump.effect = ship.ShieldHitEffect;
            bump.threshold = 1;
            bump.cooldown = 0.5f;

            // The main engine sits behind the ship, the left and right engines at the rear
            // corners.
            Engines(ship, PlayerShipEngineEffect.EngineChooser.main, new Vector3(0, 0, -1));
            Engines(ship, PlayerShipEngineEffect.EngineChooser.left, new Vector3(-0.8f, 0, -0.5f));
            Engines(ship, PlayerShipEngineEffect.EngineChooser.right, new Vector3(0.8f, 0, -0.5f));
            return ship;
        }

        private static void Engines(global::PlayerShip ship, PlayerShipEngineEffect.EngineChooser engine, Vector3 position)
        {
            // The enum value's name gives the object name, e.g. mainEngine.
            GameObject nozzle = Make(engine + "Engine", position, ship.transform);
            nozzle.AddComponent<ParticleEmitter>();
            Sound(nozzle);
            PlayerShipEngineEffect effect = nozzle.AddComponent<PlayerShipEngineEffect>();
            effect.WantedEngine = engine;
            effect.PlayerShip = ship;
            effect.ShipRigidbody = ship.rigidbody;
            effect.EffectLight = nozzle.AddComponent<Light>();
            effect.LightIntensity = 2;
            ParticleEmitterLocalVelocityToRigidbodyVelocity exhaust = nozzle.AddComponent<ParticleEmitterLocalVelocityToRigidbodyVelocity>();
            exhaust.Emitter = nozzle.GetComponent<ParticleEmitter>();
            exhaust.ObservedRigidbody = ship.rigidbody;
            exhaust.ObservedRigidbodyVelocitySkalar = 0.5f;
            exhaust.LocalVelocityThreshhold = 4;
        }

        private static T AsteroidPrefab<T>(string name, float radius, int lifepoints, int points, Transform deathEffect) where T : Asteroid
        {
            T asteroid = LevelObjectPrefab<T>(name, AsteroidLayer, radius);
            // Every asteroid and cube is MissionCritical, and all get an initial impulse of 2 and
            // a renderer.
            asteroid.MissionCritical = true;
            asteroid.MaxLifepoints = lifepoints;
            asteroid.PointsValueWhenDestroyed = points;
            asteroid.OnDeathEffect = deathEffect;
            asteroid.initialImpulseToRigidbody = 2;
            asteroid.gameObject.AddComponent<Renderer>();
            return asteroid;
        }

        private static Cube CubePrefab(Transform deathEffect)
        {
            // Cube: radius 1.5, 4 lifepoints and 400 points, against the big asteroid's 1.6, 3 and
            // 100; its shield holds 2 and reloads in 3.
            Cube cube = AsteroidPrefab<Cube>("Cube", 1.5f, 4, 400, deathEffect);
            cube.MaxShieldStrength = 2;
            cube.ShieldReloadTime = 3;
            cube.ShieldEffect = Make("CubeShield", Vector3.zero, cube.transform);
            cube.ShieldsDamagedEffect = Flash("CubeShieldHit");
            cube.ShieldsDownEffect = Flash("CubeShieldDown");
            cube.ShieldsUpEffect = Flash("CubeShieldUp");
            // Four plates at unit offsets in front, behind, left and right, each with a rotation
            // axis of 0.3 times its own direction.
            foreach (Vector3 side in new[] { Vector3.forward, -Vector3.forward, Vector3.left, Vector3.right })
            {
                GameObject plate = Make("CubePlate", side, cube.transform);
                plate.AddComponent<CubePlateBehaviour>().RotationAxis = side * 0.3f;
            }
            return cube;
        }

        /// <summary>
        /// The camera rig that follows the ship: the view camera (also the GUI camera) with the
        /// eight cameras that show the level across its wrapped borders, and the pointer to the
        /// nearest asteroid.
        /// </summary>
        private static Transform CameraRigPrefab()
        {
            GameObject rig = Make("CameraSetup", Vector3.zero);
            CameraSetup setup = rig.AddComponent<CameraSetup>();
            rig.AddComponent<FollowTransform>();
            // All nine cameras start at (0, 30, 0): the eight border cameras under Cameras, the
            // object handed to FollowTargetDelay, and the GUI camera directly under the rig,
            // outside that delayed group.
            GameObject cameras = Make("Cameras", new Vector3(0, 30, 0), rig.transform);
            FollowTargetDelay delay = rig.AddComponent<FollowTargetDelay>();
            delay.Cameras = cameras.transform;
            delay.MaxOffset = 2;

            setup.GuiCamera = DownCamera("GuiCamera", Vector3.zero, 30, rig.transform);
            setup.GuiCamera.gameObject.AddComponent<TakeScreenshot>();
            setup.CameraUp = DownCamera("CameraUp", Vector3.zero, 30, cameras.transform);
            setup.CameraDown = DownCamera("CameraDown", Vector3.zero, 30, cameras.transform);
            setup.CameraLeft = DownCamera("CameraLeft", Vector3.zero, 30, cameras.transform);
            setup.CameraRight = DownCamera("CameraRight", Vector3.zero, 30, cameras.transform);
            setup.CameraUpLeft = DownCamera("CameraUpLeft", Vector3.zero, 30, cameras.transform);
            setup.CameraUpRight = DownCamera("CameraUpRight", Vector3.zero, 30, cameras.transform);
            setup.CameraDownLeft = DownCamera("CameraDownLeft", Vector3.zero, 30, cameras.transform);
            setup.CameraDownRight = DownCamera("CameraDownRight", Vector3.zero, 30, cameras.transform);

            GameObject pointer = Make("PointerToNearestAsteroid", new Vector3(0, 2, 0), rig.transform);
            pointer.AddComponent<Renderer>();
            pointer.AddComponent<GUIPointerToNearestAsteroid>();
            return rig.transform;
        }
        #endregion

        #region Scenes
        private static GUIOptions Options(Camera guiCamera, Collider area)
        {
            // Both the main menu and the main scene build their own options; each then sets
            // PreviousMenue to the menu that opens them.
            GUIOptions options = Make("Options", Vector3.zero).AddComponent<GUIOptions>();
            options.GUICamera = guiCamera;
            options.OptionsCollider = area;
            options.ShowControlsDialog = true;
            return options;
        }

        private static void BuildMainMenu()
        {
            // The menu camera looks down from 10 units over MenuStage, where MenuArea lies.
            Camera guiCamera = DownCamera("MenuCamera", MenuStage, 10);
            guiCamera.gameObject.AddComponent<TakeScreenshot>();
            Collider menuArea = GuiArea("MenuArea", MenuStage, 5, 6);
            // The options start before the main menu, which loads and applies them in its Start.
            GUIOptions options = Options(guiCamera, menuArea);
            GUIMainMenue menu = Make("MainMenu", Vector3.zero).AddComponent<GUIMainMenue>();
            // Only this main menu is marked UseForInitialization; the play menu of the main scene
            // is not.
            menu.UseForInitialization = true;
            menu.MainMenueGUICamera = guiCamera;
            menu.GUIMainMenueCollider = menuArea;
            menu.Options = options;
            options.PreviousMenue = menu;
            Make("AudioVolume", Vector3.zero).AddComponent<AudioVolume>();
            Make("FramerateDelimeter", Vector3.zero).AddComponent<FramerateDelimeter>();

            // The backdrop: a planet turned by the mouse and asteroids drifting around it.
            GameObject planet = Make("Planet", MenuStage + new Vector3(4, -20, 0));
            // The backdrop lies below the stage: the planet 20 units under it, the rocks 10 under,
            // and the moon 6 units from the planet, orbiting about the up axis.
            planet.AddComponent<Renderer>();
            planet.AddComponent<MouseLook>().axes = MouseLook.RotationAxes.MouseX;
            planet.AddComponent<AnimatedUVs>();
            GameObject moon = Make("Moon", planet.transform.position + new Vector3(6, 0, 0));
            moon.AddComponent<Renderer>();
            moon.AddComponent<OrbitTarget>().target = planet.transform;
            moon.GetComponent<OrbitTarget>().rotateXYZ = Vector3.up;
            GameObject drifter = Make("DriftingRock", MenuStage + new Vector3(-5, -10, 3));
            drifter.AddComponent<Renderer>();
            HoveringMovement hovering = drifter.AddComponent<HoveringMovement>();
            hovering.movement_amount = new Vector3(0.5f, 0, 0.5f);
            hovering.movement_time = 2;
            hovering.intervall = 1;
            hovering.randomStartingTime = 1;
            hovering.easeType = iTween.EaseType.easeInOutSine;
            GameObject tumbler = Make("TumblingRock", MenuStage + new Vector3(5, -10, -3));
            tumbler.AddComponent<Renderer>();
            RandomMovement random = tumbler.AddComponent<RandomMovement>();
            random.behaviour = RandomMovement.RandomMovementBehaviour.random_movement;
            random.movement_amount = new Vector3(1, 0, 1);
            random.movement_time = 1.5f;
            random.intervall = 1;
            random.easeType = iTween.EaseType.easeInOutQuad;
        }

        private static void BuildHighscore()
        {
            // The highscore scene reuses MenuStage and the menu camera height, with a 6 by 8 area.
            Camera guiCamera = DownCamera("HighscoreCamera", MenuStage, 10);
            guiCamera.gameObject.AddComponent<TakeScreenshot>();
            GUIHighscore highscore = Make("Highscore", Vector3.zero).AddComponent<GUIHighscore>();
            highscore.GUICamera = guiCamera;
            highscore.HighscoreColliderForRect = GuiArea("HighscoreArea", MenuStage, 6, 8);
            Make("AudioVolume", Vector3.zero).AddComponent<AudioVolume>();
        }

        private static void BuildMainScene()
        {
            GameLogicCoreInterface core = Make("GameLogicCoreInterface", Vector3.zero).AddComponent<GameLogicCoreInterface>();
            Camera menuCamera = DownCamera("MenuCamera", MenuStage, 10);
            Collider menuArea = GuiArea("MenuArea", MenuStage, 5, 6);
            GUIOptions options = Options(menuCamera, menuArea);

            Armoury armoury;
            // Declared outside the using block so the prefabs made inside it can be wired to scene
            // objects after the block ends.
            Transform levelBorder, cameraRig, aimCursor, lifeIcon, comboLabel, wormhole, spawnFlash, respawnCountdown, gameOverFlash;
            using (Engine.Assets())
            {
                // AsteroidExplosion has damage 0, so destroyed asteroids only push their
                // neighbours within 4 units.
                Transform explosion = Explosion("AsteroidExplosion", 2, 0);
                armoury = BuildArmoury();
                // Debris feeds the wreck, and the wreck becomes the ship prefab's death effect.
                core.DefaultPlayerShip = ShipPrefab(Wreck(Debris()));
                StandardAsteroid small = AsteroidPrefab<StandardAsteroid>("SmallAsteroid", 0.8f, 1, 50, explosion);
                StandardAsteroid asteroid = AsteroidPrefab<StandardAsteroid>("Asteroid", 1.6f, 3, 100, explosion);
                // A destroyed big asteroid gives way to two small ones of radius 0.8, 1 lifepoint
                // and 50 points.
                asteroid.SmallerAsteroid = small;
                asteroid.NumberOfSmallerAsteroids = 2;
                Cube cube = CubePrefab(explosion);
                // Both arrays hold four entries side by side: easy and medium go with the
                // asteroid, medium and hard with the cube.
                core.DifficultyLevelsForAsteroids = new[] { LevelOfDifficulty.easy, LevelOfDifficulty.medium, LevelOfDifficulty.medium, LevelOfDifficulty.hard };
                core.Asteroids = new Asteroid[] { asteroid, asteroid, cube, cube };

                levelBorder = Make("LevelBorder", Vector3.zero).transform;
                levelBorder.gameObject.AddComponent<LevelBoundsMarker>();
                cameraRig = CameraRigPrefab();
                aimCursor = Make("AimCursor", Vector3.zero).transform;
                aimCursor.gameObject.AddComponent<Renderer>();
                lifeIcon = Make("LifeIcon", Vector3.zero).transform;
                lifeIcon.gameObject.AddComponent<Renderer>();
                lifeIcon.gameObject.AddComponent<FadeObject>();

                comboLabel = Make("ComboLabel", Vector3.zero).transform;
                comboLabel.gameObject.AddComponent<Renderer>();
                GUIPointsMultiplier multiplier = comboLabel.gameObject.AddComponent<GUIPointsMultiplier>();
                multiplier.Text = comboLabel.gameObject.AddComponent<TextMesh>();
                multiplier.MovementAmount = new Vector3(0, 0, 2);
                multiplier.Lifetime = 1.5f;

                wormhole = Wormhole();
                spawnFlash = Flash("ShipSpawnFlash");
                respawnCountdown = Flash("RespawnCountdown");
                respawnCountdown.GetComponent<DestroyAfter>().lifetime = 10;
                gameOverFlash = Flash("GameOverFlash");
            }
            // Three default items, as many as the ship's three slots; the mine layer is a utility
            // item, not a weapon.
            core.DefaultItemsForPlayerShip = new[] { armoury.Laser, armoury.Shotgun, armoury.Rockets };
            core.WeaponItems = new[] { armoury.Laser, armoury.Shotgun, armoury.Rockets, armoury.ClusterBomb, armoury.Missile };
            core.UtilityItems = new[] { armoury.Mine };
            // The level is at least 60 by 60 in x and z; y stays 0, as on the flat plane.
            core.LevelMinimumSize = new Vector3(60, 0, 60);

            LevelChanger levelChanger = Make("LevelChanger", Vector3.zero).AddComponent<LevelChanger>();
            levelChanger.DrawLevelBounds = true;
            levelChanger.LevelBoundaryPrefab = levelBorder;

            GameObject controls = Make("ShipControls", Vector3.zero);
            // Keyboard and mouse controls share the same camera rig prefab, and the aim cursor
            // serves as both ship aim cursor and mouse cursor.
            controls.AddComponent<ShipControlsKeyboard>().CameraSetup = cameraRig;
            ShipControlsMouse mouse = controls.AddComponent<ShipControlsMouse>();
            mouse.CameraSetup = cameraRig;
            mouse.ShipAimCursor = aimCursor;
            mouse.MouseCursor = aimCursor;

            GUILifes lifes = Make("Lifes", Vector3.zero).AddComponent<GUILifes>();
            lifes.LifeIconPrefab = lifeIcon;
            lifes.positionModifier = new Vector3(3.5f, 0.5f, 3.6f);
            Make("ComboLabels", Vector3.zero).AddComponent<GUIMultiplierHandler>().ScoreComboItem = comboLabel;

            ShipRespawnEffect respawn = Make("ShipRespawnEffect", Vector3.zero).AddComponent<ShipRespawnEffect>();
            respawn.SetupWormhole = true;
            respawn.WormholeEffect = wormhole;
            respawn.ShipSpawnEffect = spawnFlash;
            respawn.ShipRespawnDelayEffect = respawnCountdown;
            respawn.LifesDepletedEffect = gameOverFlash;

            GameObject respawnCamera = Make("RespawnCameraEffect", Vector3.zero);
            respawnCamera.AddComponent<ShipRespawnCameraEffect>().audioEffect = Sound(respawnCamera);

            // The HUD: the panel top left, the shop, the console, the pause menu and the status
            // values.
            GUIErrorConsole console = Make("ErrorConsole", Vector3.zero).AddComponent<GUIErrorConsole>();
            GUIShop shop = Make("Shop", Vector3.zero).AddComponent<GUIShop>();
            // The shop's hot key is E and the play menu's is Escape, so the two keys differ.
            shop.HotKey = KeyCode.E;
            shop.DefaultItemPicture = new Texture2D(64, 64);
            shop.ShopBackground = new Texture2D(1024, 768);
            shop.UsageDescriptionStyle = new GUIStyle();
            shop.StaticShop = StaticShop();
            GUITopLeft topLeft = Make("TopLeft", Vector3.zero).AddComponent<GUITopLeft>();
            topLeft.Shop = shop;
            topLeft.ErrorConsole = console;

            GUIPlayMenue playMenu = Make("PlayMenu", Vector3.zero).AddComponent<GUIPlayMenue>();
            playMenu.HotKey = KeyCode.Escape;
            playMenu.MainMenueGUICamera = menuCamera;
            playMenu.GUIMainMenueCollider = menuArea;
            playMenu.Options = options;
            // In the main scene the options lead back to the play menu, which shares MenuCamera
            // and MenuArea with the options and the name entry.
            options.PreviousMenue = playMenu;

            GUIEnterNameForHighscore enterName = Make("EnterName", Vector3.zero).AddComponent<GUIEnterNameForHighscore>();
            enterName.GUICamera = menuCamera;
            enterName.EnterNameGUICollider = menuArea;

            Make("Heat", Vector3.zero).AddComponent<GUIHeat>();
            Make("Hull", Vector3.zero).AddComponent<GUILifepoints>();
            Make("Points", Vector3.zero).AddComponent<GUIPoints>();
            // Status signs and heat rings are placed 5 above MenuStage, away from the level, with
            // the rings spaced one unit apart in x.
            GameObject signs = Make("StatusSigns", MenuStage + new Vector3(0, 5, 4));
            Sound(signs).loop = true;
            GUIStatusSigns statusSigns = signs.AddComponent<GUIStatusSigns>();
            statusSigns.HeatSign = Sign("HeatSign", MenuStage + new Vector3(-2, 5, 4));
            statusSigns.ShieldDownSign = Sign("ShieldDownSign", MenuStage + new Vector3(2, 5, 4));
            GUIHeatIndicatorRing rings = Make("HeatRings", MenuStage + new Vector3(0, 5, -4)).AddComponent<GUIHeatIndicatorRing>();
            rings.Rings = new[]
            {
                Sign("HeatRing1", MenuStage + new Vector3(-1, 5, -4)),
                Sign("HeatRing2", MenuStage + new Vector3(0, 5, -4)),
                Sign("HeatRing3", MenuStage + new Vector3(1, 5, -4))
            };
            GameObject transparent = Make("HudGlass", MenuStage + new Vector3(0, 4, 0));
            transparent.AddComponent<Renderer>();
            transparent.AddComponent<GUITransparency>();
            Make("AudioVolume", Vector3.zero).AddComponent<AudioVolume>();
            Make("IngameMenue", Vector3.zero).AddComponent<GUIIngameMenue>();
        }

        /// <summary>
        /// The shop's static scene: its camera, the shop ship and the colliders that place the
        /// shop's GUI areas and buttons.
        /// </summary>
        private static GUIStaticShopElements StaticShop()
        {
            GUIStaticShopElements shop = Make("StaticShop", ShopStage).AddComponent<GUIStaticShopElements>();
            // The shop camera looks down from 20 units over ShopStage, twice the height of the
            // menu cameras.
            shop.StaticGUICamera = DownCamera("ShopCamera", ShopStage, 20);
            shop.StaticShip = Make("ShopShip", ShopStage);
            shop.StaticShip.AddComponent<Renderer>();
            shop.StaticShip.AddComponent<RotateObject>().rotation_axis = Vector3.up;
            shop.StaticShip.GetComponent<RotateObject>().rotation_speed = 20;
            // The shop pauses the game: the ship turns through iTween, which takes a rigidbody.
            shop.StaticShip.GetComponent<RotateObject>().ignoreTimescale = true;
            shop.StaticShip.AddComponent<Rigidbody>();
            shop.StaticShip.SetActive(false);
            // Two 13 by 16 panels lie left and right at x -7 and 7; below them at z -8 run six 3
            // by 2 buttons, 3.5 apart: three install buttons on the left, three upgrades on the
            // right.
            shop.ItemSelectionMenue = GuiArea("ItemSelectionMenue", ShopStage + new Vector3(-7, 0, 3), 13, 16);
            shop.ShipStatus = GuiArea("ShipStatus", ShopStage + new Vector3(7, 0, 3), 13, 16);
            shop.InstallLeftButton = GuiArea("InstallLeftButton", ShopStage + new Vector3(-10, 0, -8), 3, 2);
            shop.InstallFrontButton = GuiArea("InstallFrontButton", ShopStage + new Vector3(-6.5f, 0, -8), 3, 2);
            shop.InstallRightButton = GuiArea("InstallRightButton", ShopStage + new Vector3(-3, 0, -8), 3, 2);
            shop.UpgradeArmor = GuiArea("UpgradeArmor", ShopStage + new Vector3(3, 0, -8), 3, 2);
            shop.UpgradeHeatsink = GuiArea("UpgradeHeatsink", ShopStage + new Vector3(6.5f, 0, -8), 3, 2);
            shop.UpgradeEngine = GuiArea("UpgradeEngine", ShopStage + new Vector3(10, 0, -8), 3, 2);
            return shop;
        }
        #endregion
    }
}
