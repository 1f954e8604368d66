/*
 * Tracks one dish instance as it moves between the bar, a waiter and a table until it is eaten.
 * Init must run first, because Price and CompareDish read the assigned DishSprite. Init leaves the
 * dish hidden and ready, PutOnBar clears ready and shows it, and EatDish swaps the food for the
 * plate and coins.
 */
using UnityEngine;

public class Dish : MonoBehaviour
{
	private DishSprite dish_sprite;
	private bool ready;
	private bool eaten;
	public SpriteRenderer dish_render;
	public SpriteRenderer plate_render;
	public GameObject coins;

	public bool IsReady
	{
		get { return ready; }
	}

	public bool IsEaten
	{
		get { return eaten; }
	}

	public int Price
	{
		get	{ return dish_sprite.price; }
	}

	public void Init(DishSprite _dish_sprite)
	{
		transform.parent = PlaygroundController.Instance.dishes_group;
		dish_sprite = _dish_sprite;
		dish_render.sprite = dish_sprite.sprite;
		plate_render.sprite = dish_sprite.plate;
		plate_render.gameObject.SetActive(dish_sprite.need_plate);
		coins.SetActive(false);
		eaten = false;
		ready = true;
		gameObject.SetActive(false);
	}

	public void TakeWithWaiter(Waiter waiter, Vector3 pos)
	{
		transform.parent = waiter.transform;
		transform.localPosition = pos;
	}
	
	public void PutOnTable(Table table, bool left_side)
	{
		transform.parent = PlaygroundController.Instance.dishes_group;
		// Sits 0.5 to the chosen side of the table, 0.3 up and 0.01 along Vector3.back.
		transform.position = table.transform.position + (left_side ? Vector3.left : Vector3.right) * 0.5f + Vector3.up * 0.3f + Vector3.back * 0.01f;
	}

	public void PutOnBar(BarPlace bar_place)
	{
		ready = false;
		bar_place.SetDish(this);
		gameObject.SetActive(true);
		// Placed 5 units along Vector3.back from the bar place.
		transform.position = bar_place.transform.position + Vector3.back * 5f;
	}

	public void EatDish()
	{
		eaten = true;
		dish_render.gameObject.SetActive(false);
		plate_render.gameObject.SetActive(true);
		coins.SetActive(true);
	}

	public void Release()
	{
		gameObject.SetActive(false);
		Destroy(gameObject);
	}

	public bool CompareDish(Sprite target)
	{
		return dish_sprite.sprite.Equals(target);
	}
}
