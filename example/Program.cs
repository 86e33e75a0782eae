// The start: does Unity's part. It makes the first scene, then runs the commands on standard input,
// one a line: frames N, send OBJECT METHOD [ARG], pause, resume, hit, quit.
using System;
using Stubs;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static void Main()
	{
		Scenes.Boot();
		string line;
		while ((line = Console.ReadLine()) != null) {
			if (!Run(line)) {
				return;
			}
		}
		Run("quit");
	}

	// Runs one command; false once the game has quit.
	public static bool Run(string command)
	{
		string[] words = command.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) {
			return true;
		}
		Engine.Print("Host", command);
		switch (words[0]) {
		case "frames":
			Engine.Frames(int.Parse(words[1]));
			break;
		case "send":
			Send(words[1], words[2], words.Length > 3 ? words[3] : null);
			break;
		case "pause":
			Engine.Pause(true);
			break;
		case "resume":
			Engine.Pause(false);
			break;
		case "hit":
			Hit();
			break;
		case "quit":
			Engine.Quit();
			return false;
		default:
			Engine.Print("Host", "unknown command");
			break;
		}
		return true;
	}

	// A button's click (onClick, or its script's method), or the native side's message.
	static void Send(string name, string method, string arg)
	{
		GameObject go = Engine.Find(name);
		Button button = go == null ? null : go.GetComponent<Button>();
		if (go == null) {
			Engine.Print("Host", "no active object " + name);
		} else if (button != null && !button.interactable) {
			Engine.Print("Host", name + " is not interactable");
		} else if (method == "onClick" && button != null) {
			button.onClick.Invoke();
		} else if (!Engine.SendMessage(go, method, arg)) {
			Engine.Print("Host", name + " has no " + method);
		}
	}

	// A falling line touches the balls.
	static void Hit()
	{
		GameObject balls = Engine.Find("Game");
		GameObject line = GameObject.FindGameObjectWithTag("Line");
		if (balls == null || line == null) {
			Engine.Print("Host", "no falling line to touch the balls");
		} else {
			Engine.SendMessage(balls, "OnTriggerEnter2D", line.GetComponent<Collider2D>());
		}
	}
}
