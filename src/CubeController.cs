/*
 * Turns the cube a quarter turn on each up or down arrow press and steps through the numbers
 * array, writing each new number onto a neighbouring face child. Left and Right treat spriteIndex
 * and activeFace as wrapping counters and set targetRotation. Update only eases rotation and scale
 * toward their targets, so each turn plays out over several frames. Start must run before any
 * press because it sets spriteCount.
 */
using UnityEngine;

public class CubeController : MonoBehaviour {
	public Sprite[] sprites;
	public int[] numbers;
	int spriteCount;
	public int spriteIndex;
	/// <summary>
	/// Update slerps toward this goal. Left and Right build the next goal from this value's own y
	/// or z, so presses made before a turn finishes add up instead of being lost.
	/// </summary>
	public Quaternion targetRotation;
	public int activeFace;
	public string activePartName;
	public bool isHorizontal;
	float speed=5;
	public float scaleIndex=4.2f;

	// Use this for initialization
	public void Start () {
		targetRotation = Quaternion.Euler(new Vector3(0,90,720));
		// Starting at the placed rotation means Update does not turn the cube on the first frame.
		targetRotation=transform.rotation;
		spriteIndex=0;
		activeFace=0;
		spriteCount= numbers.Length;
		transform.GetComponent<MeshRenderer>().sortingOrder= 3;
		// Child 0 is also a TextMesh face, drawn at order -2 behind the cube's order 3.
		transform.GetChild(0).GetComponent<MeshRenderer>().sortingOrder= -2;
	}
	public void Left(){
		// Wraps forward: with three numbers, index 2 goes back to 0.
		if(spriteIndex==(spriteCount-1)){
			spriteIndex=0;
		}else{
			spriteIndex++;
		}
		int number=numbers[spriteIndex];

		// Writes onto child activeFace+1, with face 3 wrapping to child 0, and copies the text to
		// that face's first child if it has one.
		if(activeFace==0){
			transform.GetChild(1).GetComponent<TextMesh>().text=number.ToString();
			if(transform.GetChild(1).transform.childCount>0){
				transform.GetChild(1).GetChild(0).GetComponent<TextMesh>().text=number.ToString();
			}
		}else if(activeFace==1){
			transform.GetChild(2).GetComponent<TextMesh>().text=number.ToString();
			if(transform.GetChild(2).transform.childCount>0){
				transform.GetChild(2).GetChild(0).GetComponent<TextMesh>().text=number.ToString();
			}
		}else if(activeFace==2){
			transform.GetChild(3).GetComponent<TextMesh>().text=number.ToString();
			if(transform.GetChild(3).transform.childCount>0){
				transform.GetChild(3).GetChild(0).GetComponent<TextMesh>().text=number.ToString();
			}
		}else if(activeFace==3){
			transform.GetChild(0).GetComponent<TextMesh>().text=number.ToString();
			if(transform.GetChild(0).transform.childCount>0){
				transform.GetChild(0).GetChild(0).GetComponent<TextMesh>().text=number.ToString();
			}
		}
		if(activeFace==3){
			activeFace=0;
		}else{
			activeFace++;
		}
		// Horizontal cubes turn about z and others about y; for example, a goal z of 90 becomes 0
		// after one Left.
		if(isHorizontal){
			targetRotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y, targetRotation.eulerAngles.z-90);
		}else{
			targetRotation = Quaternion.Euler(transform.eulerAngles.x, targetRotation.eulerAngles.y+90, transform.eulerAngles.z);
		}
	}
	public void Right(){
		// Wraps backward: index 0 goes to the last number.
		if(spriteIndex==0){
			spriteIndex=(spriteCount-1);
		}else{
			spriteIndex--;
		}
		int number=numbers[spriteIndex];

		// Mirrors Left by writing onto child activeFace-1, so face 0 writes to child 3.
		if(activeFace==0){
			transform.GetChild(3).GetComponent<TextMesh>().text=number.ToString();
			if(transform.GetChild(3).transform.childCount>0){
				transform.GetChild(3).GetChild(0).GetComponent<TextMesh>().text=number.ToString();
			}
		}else if(activeFace==1){
			transform.GetChild(0).GetComponent<TextMesh>().text=number.ToString();
			if(transform.GetChild(0).transform.childCount>0){
				transform.GetChild(0).GetChild(0).GetComponent<TextMesh>().text=number.ToString();
			}
		}else if(activeFace==2){
			transform.GetChild(1).GetComponent<TextMesh>().text=number.ToString();
			if(transform.GetChild(1).transform.childCount>0){
				transform.GetChild(1).GetChild(0).GetComponent<TextMesh>().text=number.ToString();
			}
		}else if(activeFace==3){
			transform.GetChild(2).GetComponent<TextMesh>().text=number.ToString();
			if(transform.GetChild(2).transform.childCount>0){
				transform.GetChild(2).GetChild(0).GetComponent<TextMesh>().text=number.ToString();
			}
		}
		if(activeFace==0){
			activeFace=3;
		}else{
			activeFace--;
		}
		if(isHorizontal){
			targetRotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y, targetRotation.eulerAngles.z+90);
		}else{
			targetRotation = Quaternion.Euler(transform.eulerAngles.x, targetRotation.eulerAngles.y-90, transform.eulerAngles.z);
		}
	}
	void Update(){
		if(Input.GetKeyDown(KeyCode.UpArrow)){
			Left();
		}
		if(Input.GetKeyDown(KeyCode.DownArrow)){
			Right();
		}
		// Each ease covers a fraction of the remaining gap per frame, deltaTime times 3 or times
		// speed, so motion slows as it nears the target.
		transform.localScale = Vector3.Lerp(transform.localScale,new Vector3(scaleIndex,scaleIndex,scaleIndex),Time.deltaTime*3);
		transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime*speed);
	}
}
