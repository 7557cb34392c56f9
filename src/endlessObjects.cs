/*
 * Builds an endless road from 24 tiles that are recycled around the car: firstObj and lastObj mark
 * the rearmost and frontmost tile of a ring. When the car nears either end, the tile at the other
 * end moves across. Each tile slot carries two optional grass decorations that are re-randomised
 * when the tile moves. The same loop spawns a gift pickup and rows of cones ahead of the car, runs
 * the timed prize effects and ends the game when the car leaves the road bounds. DefineCar must
 * run before Reload, because cone placement reads the car's position.
 */
using UnityEngine;
using UnityEngine.UI;

public class endlessObjects : MonoBehaviour
{
    private GameObject[] objects;

    public Transform car;

    // Gift
    public AudioSource fx2;
    public AudioClip[] GiftFxClips;

    public GameObject PanelPrize;
    private GameObject PanelPrizeImage;
    public Sprite[] PrizeSprites;

    public void DefineCar(Transform refer)
    {
        car = refer;
    }

    // Очередной объект, видимый за игроком
    private GameObject[][] sObjects;

    // Reload
    public void Reload()
    {
        // Стартовый ресет
        objects = new GameObject[24];
        sObjects = new GameObject[objects.Length][];
        // Ресет
        float posZ = -interval * (objects.Length / 2);

        // Замораживаем время
        Time.timeScale = 0;

        // Собираем дорогу
        for (int i = 0; i < objects.Length; i++) {

            // Создаем объект
            objects[i] = Instantiate(Resources.Load("road0", typeof(GameObject))) as GameObject;

            // Делаем его child-ом
            objects[i].transform.parent = transform;

            // Disable shading (Optimize)
            MeshRenderer[] meshes = objects[i].GetComponentsInChildren<MeshRenderer>();
            for (int j = 0; j < meshes.Length; j++) {
                meshes[j].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            }

            // Define root interval
            if (i == 0) {
                // The tile length is measured from the first tile's mesh, minus 0.1 so
                // neighbouring tiles overlap slightly instead of leaving gaps. The default length
                // gives a first tile at −190.35 and a last at about 174.49.
                interval = GetComponentInChildren<MeshFilter>().mesh.bounds.size.z - 0.1f;
                posZ = -interval * (objects.Length / 2);
            }

            // Добавляем Box коллайдер
            objects[i].AddComponent<BoxCollider>();
            // Two colliders per tile: cols[0] and cols[1] are placed one tile width to each side,
            // 50 units taller than the mesh, so they act as side walls.
            objects[i].AddComponent<BoxCollider>();
            BoxCollider[] cols = objects[i].GetComponents<BoxCollider>();

            // Untres specific line for trigger which enable/disable gift & roadCones
            GameObject triggerObj = new GameObject();
            triggerObj.transform.parent = objects[i].transform;
            triggerObj.AddComponent<BoxCollider>();
            triggerObj.name = "RoadCollider";
            triggerObj.layer = 8;
            triggerObj.GetComponent<BoxCollider>().size =
                new Vector3(objects[i].GetComponent<MeshFilter>().mesh.bounds.size.x, 20,
                    objects[i].GetComponent<MeshFilter>().mesh.bounds.size.z);
            // With height 20 and center 10 below the origin, the trigger spans from the road
            // surface down 20 units.
            triggerObj.GetComponent<BoxCollider>().center = -Vector3.up * 10;
            // -- END --

            // Регулируем колберы, меняя размеры они создают достаточные толщину, не заниженную снизу
            cols[0].size = objects[i].GetComponent<MeshFilter>().mesh.bounds.size + Vector3.up * 50;
            cols[0].center = new Vector3(-objects[i].GetComponent<MeshFilter>().mesh.bounds.size.x, 20, 0);

            cols[1].size = objects[i].GetComponent<MeshFilter>().mesh.bounds.size + Vector3.up * 50;
            cols[1].center = new Vector3(objects[i].GetComponent<MeshFilter>().mesh.bounds.size.x, 20, 0);

            // Расчет позиции объекта
            objects[i].transform.position = new Vector3(0, 0, posZ);

            // Обработка SObjects
            SetSObject(i, posZ);
            posZ += interval;
        }

        // Рассчитывыем реперные точки
        lastObj = objects.Length - 1;
        firstObjCo = objects[lastObj].transform.position.z + interval;

        // Создаем новый Gift подарок
        gift = new Gift(Instantiate(Resources.Load("box", typeof(GameObject))) as GameObject);
        gift.instance.transform.parent = transform;
        // The first gift is placed beyond the front tile and stays hidden until the road reaches
        // it.
        gift.Next(objects[lastObj].transform.position.z);

        // Создаём рандомные блоки
        roadBlocks = new RoadBlocks();
        RoadBlocksNext();
        // - END

        // Размораживаем время
        Time.timeScale = 1;
    }

    /// <summary>
    /// Re-randomises the decorations of slot id for a tile starting at z. Each side is shown with a
    /// one-in-two chance, independently of the other.
    /// </summary>
    private void SetSObject(int id, float z)
    {
        // Делаем дефолтный обьект, если его нету
        if (sObjects[id] == null) {
            sObjects[id] = new GameObject[2];

            // Создаем очередной объект
            sObjects[id][0] = Instantiate(Resources.Load("grass0Prefab", typeof(GameObject))) as GameObject;

            // Делаем child-ом
            sObjects[id][0].transform.parent = transform;
            sObjects[id][0].name = "grass" + id;

            // Создаем очередной объект
            sObjects[id][1] = Instantiate(Resources.Load("grass0Prefab", typeof(GameObject))) as GameObject;

            // Делаем child-ом
            sObjects[id][1].transform.parent = transform;
            sObjects[id][1].name = "grass" + id + "_1";
        }

        for (int i = 0; i < 2; i++) {

            // Делаем/Не делаем обьект
            bool active = Random.Range(0, 2) == 0;
            sObjects[id][i].SetActive(active);

            if (active) {

                // Задаем направления
                int side = i == 0 ? -1 : 1;

                // Задаем положения + диагональный поворот
                sObjects[id][i].transform.position = new Vector3(Random.Range(25, 120) * side, -0.6f, Random.Range(z, z + interval));
                // Rotate adds to the current rotation, so a reused object keeps turning by a
                // further random angle each time its tile moves.
                sObjects[id][i].transform.Rotate(Vector3.up * Random.Range(i, 359));

                // Задаем размеры
                float size = Random.Range(2f, 6f);
                sObjects[id][i].transform.localScale = new Vector3(size, size, size);
            }
        }
    }

    /// <summary>
    /// Ring indexes into objects: firstObj is the rearmost tile and lastObj the frontmost. They are
    /// always adjacent in the ring.
    /// </summary>
    private int firstObj;
    private int lastObj;
    /// <summary>
    /// Default tile length, replaced in Reload by the measured mesh length.
    /// </summary>
    private float interval = 15.8626f;

    // Save your first and last object coordinates to get right if edge cross over
    private float firstObjCo;
    private float lastObjCo;

    void Start()
    {
        // Define our gift effect text prize component
        PanelPrizeImage = GameObject.Find(PanelPrize.name + "/Image");
        PanelPrize.SetActive(false);

        if (fx2 == null) {
            fx2 = GetComponent<AudioSource>();
        }
    }

    // Gift
    private Gift gift;

    private RoadBlocks roadBlocks;

    void LateUpdate()
    {
        if (car == null) {
            return;
        }

        // Check if car foll into the abyss
        if (car.position.z > objects[lastObj].transform.position.z && car.position.z > 50 ||
            car.position.y < -5 || car.position.y > 5 || car.position.x < -10 || car.position.x > 10) {
            car.position = new Vector3(car.position.x, car.position.y, 0);
            FindObjectOfType<GameMenu>().GameOver();
        }

        // Gift prize time check
        if (Time.time < gift.prizeTime && PanelPrize.activeSelf) {
            // The fill shows the remaining share of the prize, e.g. a 20 s prize started at 100
            // shows 0.75 at time 105.
            PanelPrizeImage.GetComponent<Image>().fillAmount = (gift.prizeTime - Time.time) / (gift.prizeTime - gift.beginTime);
        }
        else if (Time.time > gift.prizeTime && PanelPrize.activeSelf) {
            PanelPrize.SetActive(false);
            // Expiry hides the panel and reverses the effect of the prize still stored in
            // gift.prizeId.
            GiftActivation(false);
        }

        // Ресет через драг
        if (car.position.z + interval * (objects.Length / 2 - 1) > objects[lastObj].transform.position.z) {

            // It is important if no *big* frame rate drop
            if (Time.timeScale > 1 || Time.timeScale < 0) {
                Time.timeScale = 0;
                throw new System.Exception();
            }

            // Gift On-Off
            if (gift.instance.transform.position.z - interval < objects[lastObj].transform.position.z && gift.instance.activeSelf == false) {
                gift.instance.SetActive(true);
            }
            else if (gift.instance.transform.position.z - interval < objects[firstObj].transform.position.z && gift.instance.activeSelf == true) {
                gift.Next(objects[lastObj].transform.position.z);
            }
            // - END -

            // Road blocks
            if (roadBlocks.conuses[0].transform.position.z - interval < objects[lastObj].transform.position.z && !roadBlocks.conuses[0].activeSelf) {
                for (int c = 0; c < roadBlocks.conuses.Length; c++) {
                    roadBlocks.conuses[c].SetActive(true);
                }
            }
            else if (roadBlocks.conuses[0].transform.position.z - interval < objects[firstObj].transform.position.z && roadBlocks.conuses[0].activeSelf) {
                RoadBlocksNext();
            }
            // - END -
            // Запоминаем координаты первого объекта
            firstObjCo = objects[lastObj].transform.position.z + interval;

            objects[firstObj].transform.position = new Vector3
                (
                    objects[firstObj].transform.position.x, 
                    objects[firstObj].transform.position.y, 
                    firstObjCo
                );

            // Waht is in front of player
            SetSObject(firstObj, firstObjCo);
            // - END

            // Завершаем анимацию
            if (firstObj + 1 >= objects.Length) {
                firstObj = 0;
                lastObj = objects.Length - 1;

            }
            else {
                firstObj++;
                lastObj = firstObj - 1;
            }

        }
        else if (car.transform.position.z - interval * (objects.Length / 2 - 2) - interval / 2 < objects[firstObj].transform.position.z) {

            // Запоминаем координаты последнего объекта
            lastObjCo = objects[firstObj].transform.position.z - interval;

            objects[lastObj].transform.position = new Vector3
                (
                    objects[lastObj].transform.position.x,
                    objects[lastObj].transform.position.y,
                    lastObjCo
                );

            // Waht is in behin of player
            SetSObject(lastObj, lastObjCo);
            // - END

            // Завершаем анимацию
            if (lastObj - 1 < 0) {
                firstObj = 0;
                lastObj = objects.Length - 1;

            }
            else {
                lastObj--;
                firstObj = lastObj + 1;
            }
        }
    }

    public void GiftPickup()
    {
        // The running prize must be ended before SetPrize replaces prizeId, or GiftActivation
        // would reverse the wrong effect, e.g. a raised money multiplier would stay raised.
        if (PanelPrize.activeSelf) {
            GiftActivation(false);
        }

        gift.SetPrize();
        gift.Next(objects[lastObj].transform.position.z);

        GiftActivation(true);
        PanelPrize.SetActive(true);

        // PrizeSprites is indexed by prizeId and so needs at least 3 entries.
        GameObject.Find(PanelPrize.name + "/Image/icon").GetComponent<Image>().sprite = PrizeSprites[gift.prizeId];
    }

    /// <summary>
    /// Turns the effect of the current prizeId on or off: 0 boosts the car, 1 raises or lowers the
    /// money multiplier by one, and 2 makes the car ignore traffic collisions.
    /// </summary>
    public void GiftActivation(bool activate)
    {
        switch (gift.prizeId) {
            case 0:
                // Boost
                car.GetComponent<carMovement>().Boost(activate);
                break;
            case 1:
                // Money x2
                FindObjectOfType<GameGui>().Multiplier = activate ? FindObjectOfType<GameGui>().Multiplier + 1 : FindObjectOfType<GameGui>().Multiplier - 1;
                break;
            case 2:
                // Ignore traffic
                car.GetComponent<collision>().colIgnore = activate;
                break;
        }

        // Включаем тонн-сигнал если звуки вкл
        if (activate && !fx2.mute) {
            fx2.clip = GiftFxClips[gift.soundId];
            fx2.Play();
        }
    }

    // Traffic 
    private void RoadBlocksNext()
    {
        // Remove previous
        if (roadBlocks.conuses != null) {
            foreach (GameObject cone in roadBlocks.conuses) {
                Destroy(cone);
            }
        }

        // Spawning
        roadBlocks.conuses = new GameObject[Random.Range(3, 7)];
        float pX = roadLines.getLineB(-1);
        // The distance ahead depends on how far the car has driven: below 4000 it is 1000..3999,
        // from 4000 to 9999 it is 500..2499, and from 10000 on it is 400..1499.
        roadBlocks.posZ = car.position.z + Random.Range(400, 1500);
        if (car.position.z < 4000) {
            roadBlocks.posZ = car.position.z + Random.Range(1000, 4000);
        }
        else if (car.position.z < 10000) {
            roadBlocks.posZ = car.position.z + Random.Range(500, 2500);
        }
        // We need it to build row of conuses
        for (int i = 0; i < roadBlocks.conuses.Length; i++) {
            // Add new conse to roadBlocks
            roadBlocks.conuses[i] = Instantiate(Resources.Load(roadBlocks.path, typeof(GameObject))) as GameObject;
            roadBlocks.conuses[i].transform.parent = transform;
            roadBlocks.conuses[i].name = "cone_" + i;

            // Set position [x0 z3] \ [x0 z10] \ [x0 z13]
            roadBlocks.conuses[i].transform.position = new Vector3(pX, .2f, roadBlocks.posZ - i * 10);
            // - END

            // Disable object by default
            roadBlocks.conuses[i].SetActive(false);
        }
    }
}

// Class for package
class Gift {
    /// <summary>
    /// Absolute Time.time at which the current prize ends; beginTime is when it started, and the
    /// two give the fill fraction.
    /// </summary>
    public float prizeTime;
    public float beginTime;
    public int prizeId; public int soundId;

    public GameObject instance;

    public Gift(GameObject refer)
    {
        instance = refer;
    }

    public void SetPrize()
    {
        // One draw sets both the prize and its sound, so GiftFxClips and PrizeSprites share the
        // same index 0..2.
        prizeId = soundId = Random.Range(0, 3);
        beginTime = Time.time;
        switch (prizeId) {
            case 0:
                // Prize 0 lasts 10 s, prize 1 lasts 20 s and prize 2 lasts 30 s.
                prizeTime = Time.time + 10f;
                break;

            case 1:
                prizeTime = Time.time + 20f;
                break;

            case 2:
                prizeTime = Time.time + 30f;
                break;
        }
    }

    public void Next(float z)
    {
        // Puts the gift in a random pickup lane 1..5, 800 to 2899 units beyond z, and hides it
        // until LateUpdate reveals it.
        instance.transform.position = new Vector3(roadLines.getLineX(Random.Range(1, 6)), .2f, z + Random.Range(800, 2900));
        instance.SetActive(false);
    }
}

class RoadBlocks
{
    /// <summary>
    /// Resources path of the prefab that is instantiated for each cone.
    /// </summary>
    public string path = "misc/road_cone";
    public GameObject[] conuses;
    /// <summary>
    /// z of the row's first cone; the other cones are placed behind it.
    /// </summary>
    public float posZ;
}
