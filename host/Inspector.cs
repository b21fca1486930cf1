// The Unity editor's part in the editor tools (their inspector fields, buttons and menu items are not in the source):
//   set <field>[.<field>] <value>   set a field of the view on top (the package editor's sourcePackageName, ...)
//   key <KeyCode>                   press a key (the package editor inserts its chosen levels on DownArrow)
//   edit <width> <height>           the edit screen: a blank level; clicks on dots (drag x y x y) draw its answer lines
//   edit colour <index>             choose the dropdown's colour index
//   edit start [steps]              its start lines and hints from the drawn lines (CalculateInitialPoint), loaded to play
//   edit                            show the edit screen's lines, and whether they match the level's answer
//   apply [<package> <field>[.<field>] <value>]   PackageSetting.Apply (packages.txt, binary data, reload), after the change
//   validate                        Validator.Validate
using System;
using System.Globalization;
using System.Linq;
using Data;
using UnityEngine;

public static class Inspector
{
	public static void Do(string[] words)
	{
		switch (words[0])
		{
			case "set": Set(Host.Top, words[1].Split('.'), words[2]); break;
			case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1])); break;
			case "edit": Edit((EditSceneHandler)Host.Top, words); break;
			case "validate": Console.WriteLine("valid: " + Validator.Validate()); break;
			case "apply":
				var setting = new GameObject("PackageSetting").AddComponent<PackageSetting>();
				if (words.Length > 3)
					Set(setting.packsList.First(p => p.infoName == words[1]), words[2].Split('.'), words[3]);
				setting.Apply();
				UnityEngine.Object.Destroy(setting.gameObject);
				break;
		}
	}

	static void Set(object target, string[] path, string value)
	{
		for (int i = 0; i < path.Length - 1; i++)
			target = target.GetType().GetField(path[i]).GetValue(target);
		var field = target.GetType().GetField(path[path.Length - 1]);
		field.SetValue(target, Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
	}

	static void Edit(EditSceneHandler edit, string[] words)
	{
		EditCtrl ctrl = edit.editCtrl;
		EditCtrl.EditInfo info = ctrl.editInfo;
		if (words.Length == 1)
		{
			Console.WriteLine("lines " + JsonFx.Json.JsonWriter.Serialize(ctrl.board.LineToDrawPoint(ctrl.board.allLineList))
				+ (ctrl.solution.IsMatchAnswer(ctrl.board) ? " match the answer" : ""));
			return;
		}
		if (words[1] == "colour")
		{
			edit.dropdown.value = int.Parse(words[2]);
			edit.HandleOnValueChangedItem(edit.dropdown);
			return;
		}
		if (words[1] == "start")
		{
			info.level.startPointArray = ctrl.board.LineToDrawPoint(ctrl.board.allLineList);
			int steps;
			info.autoCreatedLevel = ctrl.CalculateInitialPoint(info.level, words.Length > 2 ? int.Parse(words[2]) : info.autoCreateMaxStepLimit, out steps);
			Console.WriteLine("level " + JsonFx.Json.JsonWriter.Serialize(info.autoCreatedLevel));
			info.sequence = 20;
			edit.LoadLevel(info.autoCreatedLevel);
			return;
		}
		info.width = int.Parse(words[1]);
		info.height = int.Parse(words[2]);
		info.level = new Level { width = info.width, height = info.height, startPointArray = new DrawPoint[0], answerPointArray = new DrawPoint[0], hintDataArray = new HintData[0] };
		info.sequence = 10;
		edit.LoadLevel(info.level);
	}
}
