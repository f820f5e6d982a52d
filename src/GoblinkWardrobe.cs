/*
 * Cycles the goblin's outfit parts. Each slot is a Transform whose children are the variants. Each
 * Change method moves that slot's index forward, wrapping with the modulo of the child count, and
 * then shows only that child. Indices start at 0 and aren't read back from the scene, so the first
 * call shows child 1 whatever was active before. A slot with no children makes the integer modulo
 * throw DivideByZeroException.
 */
using UnityEngine;

/// <summary>
/// Lets these methods be called in the editor as well as in play mode.
/// </summary>
[ExecuteInEditMode]
public class GoblinkWardrobe : MonoBehaviour 
{
	public Transform helmetStud;
	public Transform hornLeft;
	public Transform hornRight;
	public Transform pauldronLeft;
	public Transform pauldronRight;
	public Transform tunic;
	public GameObject vNeck;
	public Transform weapon;

	private int _helmetStudIndex;
	private int _hornLeftIndex;
	private int _hornRightIndex;
	private int _pauldronLeftIndex;
	private int _pauldronRightIndex;
	private int _tunicIndex;
	private int _weaponIndex;

	public void ChangeHelmetStud ()
	{
		// For example, with 3 children the index goes 0→1→2→0.
		_helmetStudIndex = (_helmetStudIndex + 1) % helmetStud.childCount;

		for(int i = 0; i < helmetStud.childCount; i++)
		{
			helmetStud.GetChild(i).gameObject.SetActive(i == _helmetStudIndex);
		}
	}

	public void ChangeHorns ()
	{
		_hornLeftIndex = (_hornLeftIndex + 1) % hornLeft.childCount;
		// Left and right advance together but wrap on their own child counts, so unequal counts
		// let them drift apart.
		_hornRightIndex = (_hornRightIndex + 1) % hornRight.childCount;

		for(int i = 0; i < hornLeft.childCount; i++)
		{
			hornLeft.GetChild(i).gameObject.SetActive(i == _hornLeftIndex);
		}

		for(int i = 0; i < hornRight.childCount; i++)
		{
			hornRight.GetChild(i).gameObject.SetActive(i == _hornRightIndex);
		}
	}

	public void ChangePauldrons ()
	{
		_pauldronLeftIndex = (_pauldronLeftIndex + 1) % pauldronLeft.childCount;
		_pauldronRightIndex = (_pauldronRightIndex + 1) % pauldronRight.childCount;
		
		for(int i = 0; i < pauldronLeft.childCount; i++)
		{
			pauldronLeft.GetChild(i).gameObject.SetActive(i == _pauldronLeftIndex);
		}
		
		for(int i = 0; i < pauldronRight.childCount; i++)
		{
			pauldronRight.GetChild(i).gameObject.SetActive(i == _pauldronRightIndex);
		}
	}

	public void ChangeTunic ()
	{
		_tunicIndex = (_tunicIndex + 1) % tunic.childCount;
		
		for(int i = 0; i < tunic.childCount; i++)
		{
			tunic.GetChild(i).gameObject.SetActive(i == _tunicIndex);
		}
	}

	public void ChangeWeapon ()
	{
		_weaponIndex = (_weaponIndex + 1) % weapon.childCount;
		
		for(int i = 0; i < weapon.childCount; i++)
		{
			weapon.GetChild(i).gameObject.SetActive(i == _weaponIndex);
		}
	}

	public void ToggleVNeck ()
	{
		// Flips the object's own active flag, whatever the state of its parents.
		vNeck.SetActive(!vNeck.activeSelf);
	}
}
