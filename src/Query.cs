/*
 * Trigger for a query pickup. A Player entering reports OpenQuery with this id to GameControl and
 * fires onPicked, and leaving reports CloseQuery. QuerySystem spins and bobs it through body,
 * starting from moveOrigin.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(Rigidbody))]
public class Query : Assets.GetOverIt.Framework.Systems.MonoComponent<Query> {
    
    public GameControl gameControl;
    public Rigidbody body;
    public int id;
    public UnityEngine.Events.UnityEvent onPicked;
    [HideInInspector] public Vector3 moveOrigin;

	void OnTriggerEnter(Collider other)
	{
		if (!other.CompareTag ("Player"))
			return;

        gameControl.OpenQuery(id);

        if (onPicked != null)
            onPicked.Invoke();
    }

	void OnTriggerExit(Collider other)
	{
		if (!other.CompareTag ("Player"))
			return;

		gameControl.CloseQuery (id);
	}
}
