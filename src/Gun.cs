using UnityEngine;

public class Gun : MonoBehaviour
{
    private ObjectPooler objectPooler;

    [SerializeField]
    private GunType currentGunType;
    [System.Serializable]
    [SerializeField]
    private enum GunType
    {
        OneBarrel,
        MultipleBarreles,
        RotatingBarrel
    }

    [SerializeField]
    private BulletCaliber caliber;

    [SerializeField]
    private ProjectileType currentProjectile;
    [SerializeField]
    private enum ProjectileType
    {
        Particle,
        Object
    }

    [SerializeField]
    private float gunFireRateRPS = 10f;

    private PlayerAudio paudio;

    [SerializeField]
    private bool recoil;
    [SerializeField]
    private GameObject OneBarrelOpj;
    [SerializeField]
    private ParticleSystem particlePlace;
    [SerializeField]
    private ParticleSystem shellParticle;
    [SerializeField]
    private bool canShell;
    [SerializeField]
    private float gunDamege;
    public float gunDistance;
    [SerializeField]
    public float bulletSpeed;
    [SerializeField]
    public float bulletGravety;

    [SerializeField]
    private Transform projectilePlace;
    [SerializeField]
    private GameObject bulletPrefab;
    [SerializeField]
    private int speed;
    [SerializeField]
    private int distanc;
    [SerializeField]
    private int maxNumProjectile;



    public ParticleSystem[] mozzlFlash;


    [SerializeField]
    private GameObject rotatingBarrel;
    [SerializeField]
    private int barillRotatSpeed;
    [SerializeField]
    private float nextTimeToFire;

    [SerializeField]
    private Transform effectHolder;
    [SerializeField]
    public Transform[] barrels;
    [SerializeField]
    private Transform[] shellEjectPlases;


    private Playerui playerui;

    int arrayIndex;//keeping track on the array index for MultipleBarreles function
    float shellSize;
    private void OnEnable()
    {
        paudio= GetComponent<PlayerAudio>();
        arrayIndex = 0;
        //asigning fire to the correct gun type
        switch (currentGunType)
        {
            case GunType.OneBarrel:
                Player.Fire += FireOneBarrel;
                break;
            case GunType.RotatingBarrel:
                Player.Fire += FireRotatingBarrel;
                break;
            case GunType.MultipleBarreles:
                Player.Fire += MultipleBarreles;
                break;
        }
        //if is object type it finds the object pool manager and sets up the pool
        if (currentProjectile ==ProjectileType.Object)
        {
            objectPooler = GameObject.FindGameObjectWithTag("main").GetComponent<ObjectPooler>();
            objectPooler.pooledObject = bulletPrefab;
            objectPooler.pooledAmount = maxNumProjectile;
            objectPooler.speed = speed;
            objectPooler.time = (float)distanc/speed;
            objectPooler.willGrow = false;
        }

    }

    //asigning gunType to the currently used gun (in OnEnable, so again after each disable), for multiple barels and oneBarrel just assing them in corelation to the array count
    //and adjusting the size speed time to hit and gravity to bullet with the caliber
    private void Start()
    {
        arrayIndex = 0;
        playerui = GetComponent<Playerui>();

        //setting gun damege
        particlePlace.GetComponent<Damage>().SetDameg(gunDamege);

        //particle system particle speed
       var mainModuleValue =particlePlace.main;
        mainModuleValue.startSpeed = bulletSpeed;
        mainModuleValue.startLifetime = Mathf.Round((gunDistance / bulletSpeed)*10)*0.1f;

        bulletGravety = mainModuleValue.gravityModifier.constant;

        mainModuleValue.startSize = CaliberAssing();
        if (shellParticle != null)
        {
            var sheelMain = shellParticle.main;
            sheelMain.startSize = shellSize;
        }
    }



    private void FireOneBarrel()
    {
        if (Time.time >= nextTimeToFire)
        {
            //next fire time
            nextTimeToFire = Time.time + 1f / gunFireRateRPS;

            particlePlace.Emit(1);
            NewSpawner.shotsFired++;
            if (canShell && !playerui.isFirstPerson)
            {
                shellParticle.Emit(1);
            }
            paudio.OnBarellSound();
            MozzlFlash();
        }
    }
    //this is genaral funcctionlty for a multible barrles gun

    private void MultipleBarreles()
    {
        //the is reapeted at the start of each individul funciton
        if (arrayIndex < barrels.Length && Time.time >= nextTimeToFire)
        {
            nextTimeToFire = Time.time + 1f / gunFireRateRPS;
            effectHolder.position = barrels[arrayIndex].position;
            particlePlace.Emit(1);
            NewSpawner.shotsFired++;//shots count for accurasy
            if (canShell && !playerui.isFirstPerson)
            {
                //spawns shelll on correct array position
                //this was checked to be faster then using a second full array and emiting form there
                //i also tested and allways spawing them form one point because that was much faster in count of FPS but with
                //not aceptbale visual efects
                shellParticle.transform.position = shellEjectPlases[arrayIndex].position;
                shellParticle.transform.rotation = shellEjectPlases[arrayIndex].rotation;
                shellParticle.Emit(1);
            }
            arrayIndex = arrayIndex + 1; //increases array faster then emit in corelation with emit()
            MozzlFlash(); 
        }
                //resets the array index for the function
        if(arrayIndex >= barrels.Length) 
        {
            arrayIndex = 0;
        }
    }
    private void FireRotatingBarrel()
    {
        //the is reapeted at the start of each individul funciton

        if (Time.time >= nextTimeToFire)
        {
            //next fire time
            nextTimeToFire = Time.time + 1f / gunFireRateRPS;

            //IF Gun projectile type is object it spawns bullet form the pull in corelation to its settings
            //if its particle it jsut emits paricles
            if (currentProjectile == ProjectileType.Object)
            {
                FirProjectile();
            }
            else
            {
                particlePlace.Emit(1);
                NewSpawner.shotsFired++;
                if (canShell && !playerui.isFirstPerson )
                {
                    shellParticle.Emit(1);
                }

            }

            MozzlFlash();

        }
        BarillSpin();
   
    }
    //rotating barels visual spin
    private void BarillSpin()
    {
        rotatingBarrel.transform.Rotate(0f, 0f, 50f * Time.deltaTime * barillRotatSpeed);

    }
    //spawing bullets from the pool
    void FirProjectile()
    {
        GameObject bullet = objectPooler.GetPooledObject();
        bullet.transform.position = projectilePlace.position;
        bullet.transform.rotation = projectilePlace.rotation;
        bullet.SetActive(true);
    }

    //asings the bullet size based on enum selected in edditor
    float CaliberAssing()
    {
        float size = 2.96f;
        switch (caliber)
        {
            case BulletCaliber.c20mm: size = 2.36f ; shellSize = 104f; break;
            case BulletCaliber.c25mm: size = 2.96f; shellSize = 130.08f; break;
            case BulletCaliber.c30mm: size = 3.55f; shellSize = 150.08f; break;
            case BulletCaliber.c35mm: size = 4.26f; shellSize = 180f; break;
            case BulletCaliber.c57mm: size = 2.36f; shellSize = 104f; break;
        }
        return size;
    }

    [SerializeField]
    private enum BulletCaliber
    {
        c20mm,
        c25mm,
        c30mm,
        c35mm,
        c57mm
    }

    //mozzl flash viusal effect 
    //if first person does not use the last element in array
    void MozzlFlash()
    {
        foreach (ParticleSystem mozzlfelash in mozzlFlash)
        {
            //you have to scale this to number of maximum barls or however many mozzl flashes you have
            if (mozzlfelash == mozzlFlash[mozzlFlash.Length - 1] && playerui.isFirstPerson)
            {
                mozzlfelash.Emit(0);
            }    
            else
            {
                mozzlfelash.Emit(1);
            }
        }
    }
    //disables unsused subscriptions
    private void OnDisable()
    {
        Player.Fire -= FireRotatingBarrel;
        Player.Fire -= FireOneBarrel;
        Player.Fire -= MultipleBarreles;
        arrayIndex = 0;
    }

}
