using Assets.GetOverIt.Framework.Systems;
using UnityEngine;

/// <summary>
/// Точка чекпоинта в игре и проверка нужен ли спавн игрока именно сюда
/// </summary>
public class Checkpoint : MonoComponent<Checkpoint>
{
    //контроллер игры
    public GameControl gc;
    [NotNull]
    public GameObject m_root;
    [NotNull]
    public GameObject m_flag;
    [NotNull]
    public GameObject m_spawnPoint;

    [Header("Номер Чекпоинта")]
    public int idCheckpoint;

    [Header("Возможность входа")]
    public bool blockedEnter;

    //выполняется при входе в триггер
    void OnTriggerEnter(Collider other)
    {
        //проверяем, является ли объект вошедший в триггер игроком и можно ли проходить
        if (!blockedEnter && other.CompareTag("Player"))
        {
            //Сохранение прогресса
            gc.SaveCheckpoint(idCheckpoint);
        }
    }

    public Vector3 GetSpawnPosition()
    {
        return m_spawnPoint.transform.position;
    }

    /// <summary>
    /// Hides the root object. The Checkpoint stays registered as long as this component remains
    /// enabled.
    /// </summary>
    public void Deactivate()
    {
        m_root.SetActive(false);
    }
}
