using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: loads TitleScreen, then runs frames of 0.02 s driven by lines of input
/// and prints the screen as text after each line.
/// </summary>
public static class Host
{
    public const float FrameTime = 0.02f;

    /// <summary>
    /// `[N] [key ...]` holds the keys for N frames (one without a number); `click NAME` clicks an
    /// active object's button. Stops at the end of input or when the game quits.
    /// </summary>
    public static void Run(TextReader input, TextWriter output)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        SceneManager.LoadScene("TitleScreen");
        Engine.Step(FrameTime);
        Print(output);
        string line;
        while (!Engine.quitRequested && (line = input.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            Engine.ReleaseKeys();
            if (words.Length > 1 && words[0] == "click")
            {
                var button = Find(string.Join(" ", words.Skip(1)));
                if (button)
                {
                    button.SendMessage("OnClick");
                }
                else
                {
                    output.WriteLine("No active object is called that.");
                }
                Engine.Step(FrameTime);
            }
            else
            {
                int frames = words.Length > 0 && int.TryParse(words[0], out int count) ? count : 1;
                var keys = words.SkipWhile(w => int.TryParse(w, out _)).ToArray();
                for (int i = 0; i < frames && !Engine.quitRequested; i++)
                {
                    Engine.Step(FrameTime, keys);
                }
            }
            Print(output);
        }
    }

    /// <summary>
    /// Active objects in hierarchy order.
    /// </summary>
    public static IEnumerable<GameObject> Active()
    {
        return Engine.Roots.SelectMany(root => Active(root.transform));
    }

    static IEnumerable<GameObject> Active(Transform transform)
    {
        if (!transform.gameObject.activeSelf)
        {
            return Enumerable.Empty<GameObject>();
        }
        return Enumerable.Range(0, transform.childCount).SelectMany(i => Active(transform.GetChild(i))).Prepend(transform.gameObject);
    }

    public static GameObject Find(string name)
    {
        return Active().FirstOrDefault(o => o.name == name);
    }

    /// <summary>
    /// The scene and time scale, then a line for each active object: name, world position, z angle
    /// when turned, and what it shows.
    /// </summary>
    public static void Print(TextWriter output)
    {
        output.WriteLine("== " + SceneManager.GetActiveScene().name + ", time scale " + Time.timeScale.ToString("0.00"));
        foreach (var gameObject in Active())
        {
            var transform = gameObject.transform;
            int depth = 0;
            for (var parent = transform.parent; parent; parent = parent.parent)
            {
                depth++;
            }
            string line = new string(' ', depth * 2) + gameObject.name + " (" + transform.position.x.ToString("0.00") + ", " + transform.position.y.ToString("0.00") + ")";
            if (transform.eulerAngles.z != 0)
            {
                line += " z " + transform.eulerAngles.z.ToString("0");
            }
            if (transform is RectTransform rect)
            {
                line += " anchored (" + rect.anchoredPosition.x.ToString("0") + ", " + rect.anchoredPosition.y.ToString("0") + ")";
            }
            var text = gameObject.GetComponent<TextMeshProUGUI>();
            if (text)
            {
                line += " \"" + text.text + "\"";
                if (text.colorGradient.HasValue)
                {
                    line += " bottom " + Show(text.colorGradient.Value.bottomLeft);
                }
            }
            var image = gameObject.GetComponent<Image>();
            if (image)
            {
                line += " colour " + Show(image.color) + " fill " + image.fillAmount.ToString("0.00");
            }
            var animator = gameObject.GetComponent<Animator>();
            if (animator && animator.runtimeAnimatorController)
            {
                line += " shows " + animator.runtimeAnimatorController.name;
            }
            output.WriteLine(line);
        }
    }

    static string Show(Color color)
    {
        return "(" + string.Join(", ", new[] { color.r, color.g, color.b, color.a }.Select(c => c.ToString("0.00"))) + ")";
    }
}
