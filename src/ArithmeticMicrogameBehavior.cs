/*
 * Poses a random addition problem and places the correct sum under one of four directions, with
 * distinct wrong sums under the other three. Start draws the operands and the answer direction and
 * fills the labels. Update then maps each strong axis push to Win or Lose, and both report to the
 * handler that MicrogameGetterBehavior located. Win and Lose each reveal the full equation, switch
 * the face animation and tint the answer green and the rest red. Once Lose has run, canWin blocks
 * any later Win, and Lose itself does nothing after the handler reports a win. So only the first
 * outcome shows, even though the axis keeps firing every frame it is held.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ArithmeticMicrogameBehavior : MonoBehaviour
{
    public TextMeshProUGUI problemText;
    /// <summary>
    /// Integer Random.Range excludes its upper bound, so with 1 and 5 each operand is 1 to 4 and
    /// the sum is 2 to 8.
    /// </summary>
    public int min = 1;
    public int max = 5;
    /// <summary>
    /// Offsets come from variationMin up to variationMax - 1 with zero skipped, so -2 and 2 yield
    /// -2, -1 and 1. The range must hold at least three non-zero values, or the third draw never
    /// ends.
    /// </summary>
    public int variationMin = -2;
    public int variationMax = 2;
    public TextMeshProUGUI upSolutionText, downSolutionText, rightSolutionText, leftSolutionText;
    public Animator faceAnimator;
    public RuntimeAnimatorController loseFace, winFace;
    int x, y, z;
    private bool canWin = true;
    /// <summary>
    /// Offsets already used in this round, which keeps the three wrong answers apart from each
    /// other.
    /// </summary>
    List<int> variations = new List<int>();
    /// <summary>
    /// Redraws recursively until it gets an offset that is neither zero nor already used, then
    /// records it. A non-zero offset keeps each distractor off the correct sum unless clamping
    /// moves it there.
    /// </summary>
    int GetVariation()
    {
        int newVariation = UnityEngine.Random.Range(variationMin, variationMax);

        foreach (var number in variations)
        {
            if(newVariation == number)
            {
                // Repeat found: try again with a fresh draw.
                return GetVariation();
            }
        }

        if(newVariation == 0)
        {
            return GetVariation();
        }
        variations.Add(newVariation);
        return newVariation;
    }
    int solutionDirection;
    MicrogameGetterBehavior microgameGetterBehavior;
    void Start()
    {
        microgameGetterBehavior = GetComponent<MicrogameGetterBehavior>();
        // Each operand is drawn independently from the same range.
        x = UnityEngine.Random.Range(min, max);
        y = UnityEngine.Random.Range(min, max);
        z = x + y;
        problemText.text = x + " + " + y + " = ?";

        // 0 means up, 1 down, 2 left and 3 right; Win, Lose and Update all use this mapping.
        solutionDirection = UnityEngine.Random.Range(0, 4);
        if (solutionDirection == 0)
        {
            upSolutionText.text = z + "";
            // Distractors are clamped to 0-9 to stay single digits. For example, z = 2 with an
            // offset of -2 shows 0.
            downSolutionText.text = Mathf.Clamp(GetVariation() + z, 0, 9) + "";
            leftSolutionText.text = Mathf.Clamp(GetVariation() + z, 0, 9) + "";
            rightSolutionText.text = Mathf.Clamp(GetVariation() + z, 0, 9) + "";
        }
        else if (solutionDirection == 1)
        {
            downSolutionText.text = z + "";
            upSolutionText.text = Mathf.Clamp(GetVariation() + z, 0, 9) + "";
            leftSolutionText.text = Mathf.Clamp(GetVariation() + z, 0, 9) + "";
            rightSolutionText.text = Mathf.Clamp(GetVariation() + z, 0, 9) + "";
        }
        else if (solutionDirection == 2)
        {
            leftSolutionText.text = z + "";
            downSolutionText.text = Mathf.Clamp(GetVariation() + z, 0, 9) + "";
            upSolutionText.text = Mathf.Clamp(GetVariation() + z, 0, 9) + "";
            rightSolutionText.text = Mathf.Clamp(GetVariation() + z, 0, 9) + "";
        }
        else if (solutionDirection == 3)
        {
            rightSolutionText.text = z + "";
            downSolutionText.text = Mathf.Clamp(GetVariation() + z, 0, 9) + "";
            leftSolutionText.text = Mathf.Clamp(GetVariation() + z, 0, 9) + "";
            upSolutionText.text = Mathf.Clamp(GetVariation() + z, 0, 9) + "";
        }

    }

    private void Win()
    {
        // canWin goes false in Lose, so a press in the opposite direction after losing cannot turn
        // into a win.
        if (canWin && microgameGetterBehavior.microgameHandlerBehavior)
        {
            microgameGetterBehavior.microgameHandlerBehavior.Win();
            // Replaces the "?" with the actual sum so the player sees the answer.
            problemText.text = x + " + " + y + " = " + z;
            faceAnimator.runtimeAnimatorController = winFace;
            if (solutionDirection == 0)
            {
                // The correct option gets a green tint and every other option a red tint.
                upSolutionText.color = new Color(0.7f, 1f, 0.6f);
                downSolutionText.color = new Color(1f, 0.5f, 0.5f);
                leftSolutionText.color = new Color(1f, 0.5f, 0.5f);
                rightSolutionText.color = new Color(1f, 0.5f, 0.5f);
            }
            else if (solutionDirection == 1)
            {
                downSolutionText.color = new Color(0.7f, 1f, 0.6f);
                upSolutionText.color = new Color(1f, 0.5f, 0.5f);
                leftSolutionText.color = new Color(1f, 0.5f, 0.5f);
                rightSolutionText.color = new Color(1f, 0.5f, 0.5f);
            }
            else if (solutionDirection == 2)
            {
                leftSolutionText.color = new Color(0.7f, 1f, 0.6f);
                downSolutionText.color = new Color(1f, 0.5f, 0.5f);
                upSolutionText.color = new Color(1f, 0.5f, 0.5f);
                rightSolutionText.color = new Color(1f, 0.5f, 0.5f);
            }
            else if (solutionDirection == 3)
            {
                rightSolutionText.color = new Color(0.7f, 1f, 0.6f);
                downSolutionText.color = new Color(1f, 0.5f, 0.5f);
                leftSolutionText.color = new Color(1f, 0.5f, 0.5f);
                upSolutionText.color = new Color(1f, 0.5f, 0.5f);
            }
        }
    }

    private void Lose()
    {
        // Skips when the handler has already recorded a win, so pressing a wrong direction
        // afterwards is ignored.
        if (microgameGetterBehavior.microgameHandlerBehavior && !microgameGetterBehavior.microgameHandlerBehavior.won)
        {
            // Cleared before reporting so that Win stays blocked from here on.
            canWin = false;
            microgameGetterBehavior.microgameHandlerBehavior.Lose();
            problemText.text = x + " + " + y + " = " + z;
            faceAnimator.runtimeAnimatorController = loseFace;
            if (solutionDirection == 0)
            {
                upSolutionText.color = new Color(0.7f, 1f, 0.6f);
                downSolutionText.color = new Color(1f, 0.5f, 0.5f);
                leftSolutionText.color = new Color(1f, 0.5f, 0.5f);
                rightSolutionText.color = new Color(1f, 0.5f, 0.5f);
            }
            else if (solutionDirection == 1)
            {
                downSolutionText.color = new Color(0.7f, 1f, 0.6f);
                upSolutionText.color = new Color(1f, 0.5f, 0.5f);
                leftSolutionText.color = new Color(1f, 0.5f, 0.5f);
                rightSolutionText.color = new Color(1f, 0.5f, 0.5f);
            }
            else if (solutionDirection == 2)
            {
                leftSolutionText.color = new Color(0.7f, 1f, 0.6f);
                downSolutionText.color = new Color(1f, 0.5f, 0.5f);
                upSolutionText.color = new Color(1f, 0.5f, 0.5f);
                rightSolutionText.color = new Color(1f, 0.5f, 0.5f);
            }
            else if (solutionDirection == 3)
            {
                rightSolutionText.color = new Color(0.7f, 1f, 0.6f);
                downSolutionText.color = new Color(1f, 0.5f, 0.5f);
                leftSolutionText.color = new Color(1f, 0.5f, 0.5f);
                upSolutionText.color = new Color(1f, 0.5f, 0.5f);
            }
        }
    }

    void Update()
    {
        // Raw axis beyond 0.75 counts as a choice. The four checks are independent, so a diagonal
        // can trigger two of them in one frame.
        if(Input.GetAxisRaw("Vertical") > 0.75f)
        {
            // The second test also accepts any label whose text equals the sum, so a distractor
            // that ends up showing z counts as correct.
            if(solutionDirection == 0 || upSolutionText.text == z.ToString())
            {
                Win();
            }
            else
            {
                Lose();
            }
        }
        if (Input.GetAxisRaw("Vertical") < -0.75f)
        {
            if (solutionDirection == 1 || downSolutionText.text == z.ToString())
            {
                Win();
            }
            else
            {
                Lose();
            }
        }
        if (Input.GetAxisRaw("Horizontal") < -0.75f)
        {
            if (solutionDirection == 2 || leftSolutionText.text == z.ToString())
            {
                Win();
            }
            else
            {
                Lose();
            }
        }
        if (Input.GetAxisRaw("Horizontal") > 0.75f)
        {
            if (solutionDirection == 3 || rightSolutionText.text == z.ToString())
            {
                Win();
            }
            else
            {
                Lose();
            }
        }
    }
}
