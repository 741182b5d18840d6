/*
 * Shows a number puzzle that must be solved before a callback runs. ShowAgeGate stores the
 * callback and draws clueCount random words from clueList, and each Guess call records one digit.
 * Once clueCount digits are in, they are compared in order with the words' indices. A match calls
 * the callback and hides the gate; a miss shakes the panel and draws new words. After failAmount
 * misses the gate closes without calling back.
 */
using UnityEngine;
using UnityEngine.UI;

public class AgeGate : MonoBehaviour {
	
	public Text clueText;
	public string[] clueList = new string[]{"Zero", "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine"};
	public int clueCount = 3;
	public float bounceAmount = 100f;
	public int failAmount = 3;
	
	private int[] clues;
	private int[] guesses;
	
	public Text guessText;
	
	private int guessCount;
	
	private System.Action cachedAction;
	
	private int failCount = 0;
		
	void Awake()
	{
		gameObject.SetActive(false);
	}
	
	public void ShowAgeGate(System.Action methodToCall)
	{
		cachedAction = methodToCall;
		gameObject.SetActive(true);
		SetupClues();
		failCount = 0;
	}
	
	/// <summary>
	/// Rebuilds the puzzle: clears every Text under clueText, resets the guesses, then joins the
	/// drawn words with " - ". For example, indices 3, 7, 1 give "Three - Seven - One".
	/// </summary>
	void SetupClues()
	{
		
		foreach(Text aLabel in clueText.GetComponentsInChildren<Text>())
		{
			aLabel.text = string.Empty;
		}
	
		clues= new int[clueCount];
		
		guessText.text = string.Empty;
		guesses = new int[clueCount];
		guessCount = 0;
		
		for (int i = 0; i < clueCount; i++) 
		{
			clues[i] = Random.Range(0, clueList.Length);
			foreach(Text aLabel in clueText.GetComponentsInChildren<Text>())
			{
				if(i == 0) 
				{
					aLabel.text = clueList[clues[i]];
				}
				else
				{
					aLabel.text = aLabel.text + " - " + clueList[clues[i]];
				}
			}
		}
		
		
	}
	
	public void Quit()
	{
		gameObject.SetActive(false);
	}
	
	public void Guess(int guess)
	{
		guesses[guessCount] = guess;
		guessText.text = guessText.text + " " + guess.ToString();
		guessCount++;
		
		if(guessCount>= clueCount)
		{
			if(checkIfValid() == true)
			{
				Pass();
			}
			else
			{
				Fail();
			}
		}
		
	}
	
	bool checkIfValid()
	{
		bool check = true;
		for (int i = 0; i < clueCount; i++) 
		{
			if(guesses[i] != clues[i])
			{
				check = false;
			}
		}

		
		return check;
	}
	
	void Fail()
	{
		Vector3 bounceVector = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f);
		iTween.PunchPosition(gameObject, bounceVector * bounceAmount, 0.5f);
		SetupClues();
		failCount++;
		
		if(failCount >= failAmount)
		{
			gameObject.SetActive(false);
		}
	}
	
	void Pass()
	{
		Debug.Log("correct!");
		cachedAction();
		Quit();
	}
}
