/*
 * Drives one falling figure whose child blocks sit on the integer grid GameGlass.field, where 1
 * marks an occupied cell. Each physics step moves it down. When it lands, it writes its blocks
 * into the grid, calls GameGlass.UpdateGlass and sets canCreateNewObject so the spawner makes the
 * next figure. Held keys move it sideways or speed its fall, and Space rotates it with sideways
 * kicks. A registered figure only slides to z 0 and removes itself once it has no blocks left.
 */
using UnityEngine;


public class FigureControl : MonoBehaviour
{
    public static FigureControl Instance;

    private float timer;

    public bool canRotate;

    public bool isRegistered = false;

    public bool canMoveLeft = true;
    public bool canMoveRight = true;

    public int deltaCenter = 0;

    /// <summary>
    /// Reset to gameSpeed on each step in which the drop key is not held.
    /// </summary>
    private float speed = GameVariables.gameSpeed;
	private void Awake()
	{
		Instance = this;
    }

    private void Start()
    {
        transform.position = new Vector3(transform.position.x, transform.position.y + deltaCenter, transform.position.z);
    }

    private void RegisterFigure()
    {
        foreach (Transform child in transform)
        {
            // A block still above the top row ends the game; blocks already written in this loop
            // stay in the grid.
            if (child.transform.position.y > GameVariables.field_height - 1)
            {
                GameVariables.GameOver = true;
                isRegistered = true;
                return;
            }
      
			GameGlass.field[Mathf.RoundToInt(child.transform.position.x), Mathf.RoundToInt(child.transform.position.y)] = 1;
            child.tag = "RegisteredFigure";
        }

        isRegistered = true;
        GameGlass.UpdateGlass();

        // Signals CreateNewObject to spawn the next figure.
        GameVariables.canCreateNewObject = true;
    }

    /// <summary>
    /// Columns are rounded and rows floored, as in the grid lookups; there is no upper row limit,
    /// so blocks above the field count as inside.
    /// </summary>
    private bool insideGlass()
    {
        foreach (Transform childObject in transform)
        {
            int roundedX = Mathf.RoundToInt(childObject.transform.position.x);
            int roundedY = Mathf.FloorToInt(childObject.transform.position.y);

            if (roundedX < 0 || roundedX > GameVariables.field_width - 1 || roundedY < 0)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Blocked at column 0 or by a filled cell to the left; blocks above the top row check only the
    /// wall, and a negative row is clamped to 0 so the lookup stays in range.
    /// </summary>
    private bool CanMoveLeft()
    {
        foreach (Transform childObject in transform)
        {
            int roundedX = Mathf.RoundToInt(childObject.transform.position.x);
            int roundedY = Mathf.FloorToInt(childObject.transform.position.y);

            if (roundedX == 0)
                return false;
			if (roundedY < GameVariables.field_height)
			{   
                if (roundedY < 0)
                    roundedY = 0;
                if (GameGlass.field[roundedX - 1, roundedY] == 1)
                    return false;
            }
           
        }
        return true;
    }

    /// <summary>
    /// Mirrors CanMoveLeft against the wall at field_width - 1.
    /// </summary>
    private bool CanMoveRight()
    {
        foreach (Transform childObject in transform)
        {
            int roundedX = Mathf.RoundToInt(childObject.transform.position.x);
            int roundedY = Mathf.FloorToInt(childObject.transform.position.y);

			if (roundedX == GameVariables.field_width - 1)
				return false;
			if (roundedY < GameVariables.field_height)
			{   
                if (roundedY < 0)
                    roundedY = 0;
                if (GameGlass.field[roundedX + 1, roundedY] == 1)
                    return false;
            }
           
        }
        return true;
    }

    /// <summary>
    /// Outside is checked first, which keeps the grid indices below in range.
    /// </summary>
    private bool CheckOverlap()
    {
        if (!insideGlass())
            return true;

        foreach (Transform childObject in transform)
        {
			// Blocks above the top row are not looked up in the grid.
			if (childObject.transform.position.y < GameVariables.field_height)
			{   
				if (GameGlass.field[Mathf.RoundToInt(childObject.transform.position.x), Mathf.FloorToInt(childObject.transform.position.y)] == 1)
					return true;
			}
        }
        return false;
    }

    /// <summary>
    /// Moves each block by delta and the parent by -delta, so the blocks end where they were,
    /// snapped to whole columns, while the pivot that later rotations turn around moves by -delta.
    /// </summary>
    private void ShiftCenter(int delta)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            child.transform.position = new Vector3(Mathf.RoundToInt(child.transform.position.x + delta), child.transform.position.y, child.transform.position.z);
        }

        transform.position = new Vector3(Mathf.RoundToInt(transform.position.x - delta), transform.position.y, transform.position.z);
    }

    /// <summary>
    /// Tries +shift, then -shift, then goes back and widens by one while iter allows; from Rotate,
    /// Shift(2, 1) tries +1, -1, +2, -2. After a +2 kick, ShiftCenter(1) pulls the pivot back, so
    /// the blocks move +2 and the pivot moves +1.
    /// </summary>
    private bool Shift(int iter, int shift)
    {
        transform.position = new Vector3(transform.position.x + shift, transform.position.y, transform.position.z);
        if (!CheckOverlap())
        {
            if (shift > 1)
                ShiftCenter(shift - 1);
            return true;
        }

        transform.position = new Vector3(transform.position.x - 2 * shift, transform.position.y, transform.position.z);
        if (!CheckOverlap())
        {
            if (shift > 1)
                ShiftCenter(-shift + 1);
            return true;
        }

        if (iter > 1)
        {
            transform.position = new Vector3(transform.position.x + shift, transform.position.y, transform.position.z);
            return Shift(iter - 1, shift + 1);
        }

        return false;
    }

    private void MoveDown()
	{

		// height[i] gets the row of the first filled cell found under child i within this step's
		// fall, or -1 if none is found, which makes the floor the limit.
		int[] height = new int[transform.childCount];
		for (int i = 0; i < transform.childCount; ++i)
		{
			height[i] = -1;
		}



		float lastHeight = GameVariables.field_height;
		int lastHeightIndex = 0;
		float curY;
		float tmpY;

		float deltaY = speed * Time.deltaTime;

		foreach (Transform child in transform)
		{
			curY = child.position.y;
			tmpY = curY - deltaY;
			if (tmpY < 0f)
				tmpY = 0;

            // Walks down one row at a time toward the block's position after this step, and looks
            // only at rows inside the field.
            while (curY > tmpY)
            {
                curY -= 1;
                if (curY < 0f)
                    curY = 0;
                if (Mathf.RoundToInt(curY) <= GameVariables.field_height - 1)
                {
	                if (GameGlass.field[Mathf.RoundToInt(child.transform.position.x), Mathf.RoundToInt(curY)] == 1)
	                {
	                    height[child.GetSiblingIndex()] = Mathf.RoundToInt(curY);
	                    break;
	                }
                }
            }
        }

        // Picks the block closest to what lies under it, with ties going to the later child. For
        // example, a block at y 3.2 over filled row 2 gives 1.2, and one at y 5 with nothing found
        // gives 6.
        for (int i = 0; i < transform.childCount; ++i)
        {
            if (transform.GetChild(i).transform.position.y - height[i] <= lastHeight)
            {
                lastHeight = transform.GetChild(i).transform.position.y - height[i];
                lastHeightIndex = i;
            }
        }

        // Lands when the gap minus one is smaller than this step's fall. With a gap of 1.2 and
        // deltaY 0.3, 0.2 < 0.3, so the parent moves to put that block at row 3; deltaPos keeps
        // the parent-to-block offset.
        if (lastHeight - 1f < deltaY)
        {
            float deltaPos = transform.position.y - transform.GetChild(lastHeightIndex).transform.position.y;
            transform.position = new Vector3(transform.position.x, height[lastHeightIndex] + 1 + deltaPos, transform.position.z);
            audio.Play();
            RegisterFigure();
            return;
            
        }
        // Lands on the floor if the chosen block would reach or pass row 0.
        if (transform.GetChild(lastHeightIndex).transform.position.y - deltaY <= 0f)
        {
            float deltaPos = transform.position.y - transform.GetChild(lastHeightIndex).transform.position.y;
			transform.position = new Vector3(transform.position.x, 0f + deltaPos, transform.position.z);
            audio.Play();
            RegisterFigure();
            return;
        }
        transform.position = new Vector3(transform.position.x, transform.position.y - deltaY, transform.position.z);
    }

    private void FixedUpdate()
    {
        if (isRegistered)
        {
            transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, transform.position.y, 0), 3f * Time.deltaTime);

        }

        // Once every block is gone, the empty parent is removed.
        if (transform.childCount == 0)
        {
            Destroy(gameObject);
        }

        if (GameVariables.GamePause || isRegistered)
            return;

        MoveDown();

        canMoveLeft = CanMoveLeft();
        canMoveRight = CanMoveRight();

        // MoveDown may have just registered the figure, and input must not move it after that.
        if (!isRegistered)
        {
            if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
            {
                MoveLeft();
            }
            if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
            {
                MoveRight();

            }
            if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
            {
                SpeedUpFalling();
            }
            else speed = GameVariables.gameSpeed;

        }
    }

    // A key press is seen in the frame's Update, not in the physics steps.
    private void Update()
    {
        if (!GameVariables.GamePause && !isRegistered && Input.GetKeyDown(KeyCode.Space))
        {
            Rotate();
        }
    }

    public void MoveLeft()
    {
        if (canMoveLeft)
        {
            // The timer is shared by both sides. It restarts at 5 after each move and drops by
            // movementSpeed * deltaTime per call, so at 1 per call a held key moves once every
            // five calls.
            if (timer <= 0f)
            {
                transform.position = new Vector3(transform.position.x - 1, transform.position.y, transform.position.z);
                timer = 5f;
            }
            timer -= GameVariables.movementSpeed * Time.deltaTime;
        }
        else
        {
            // A blocked side clears the timer, so the move happens at once when the way frees up.
            timer = 0;
        }
    }

    public void MoveRight()
    {
        if (canMoveRight)
        {
            if (timer <= 0f)
            {
				transform.position = new Vector3(transform.position.x + 1, transform.position.y, transform.position.z);
				timer = 5f;
            }
            timer -= GameVariables.movementSpeed * Time.deltaTime;
        }
        else
        {
            timer = 0;
        }
    }

    public void SpeedUpFalling()
	{
		speed = GameVariables.gameSpeed + GameVariables.dropSpeed;
    }

    public void Rotate()
    {
		if (!canRotate)
			return;

        Vector3 initPos = transform.position;

        // Turns 90 degrees about the pivot. If that overlaps, it tries kicks, and if they all fail
        // it restores the position and rotation.
        transform.Rotate(new Vector3(0, 0, 90));

        if (CheckOverlap())
        {
			    if (Shift(2, 1))
				    return;
                transform.position = initPos;
                transform.Rotate(new Vector3(0, 0, -90));
        }

    }

}
