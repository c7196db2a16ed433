/*
 * Watches key presses for the sequence in inputs and invokes codeEnteredAction once it is typed in
 * full. Any other key press sends progress back to the first key. After success it stops listening
 * until Reset clears the flags.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class CheatCode : MonoBehaviour
{
	private int inputIndex = 0;
	private bool codeEntered = false;
	public UnityEvent codeEnteredAction;

	public List<KeyCode> inputs = new List<KeyCode>() { KeyCode.UpArrow, 
													KeyCode.UpArrow,
													KeyCode.UpArrow,
													KeyCode.UpArrow,
													KeyCode.UpArrow,
													KeyCode.UpArrow,
													KeyCode.UpArrow,
													KeyCode.UpArrow,
													KeyCode.UpArrow,
													KeyCode.UpArrow,
													KeyCode.UpArrow,
		};

	void Start()
	{
		Reset();
	}

	private void Reset()
	{
		inputIndex = 0;
		codeEntered = false;
	}

	// Update is called once per frame
	void Update()
	{
		if (codeEntered)
		{
			return;
		}

		// A matching key advances the index; when it reaches inputs.Count, the code counts as
		// entered.
		if (Input.GetKeyDown(inputs[inputIndex]))
		{
			inputIndex++;
			if (inputIndex == inputs.Count)
			{
				CodeEntered();
			}
		}
		else if (Input.anyKeyDown)
		{
			inputIndex = 0;
		}

	}

	private void CodeEntered()
	{
		codeEntered = true;
		Debug.Log("Code Entered");
		if (codeEnteredAction != null)
		{
			codeEnteredAction.Invoke();
		}
	}
}
