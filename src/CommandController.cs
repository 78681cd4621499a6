/*
 * Parses scenario lines of the form "@tag key=value ..." into a dictionary and dispatches them to
 * the command objects registered here, matching on Tag. LoadCommand runs the first matching
 * command and remembers it so IsCommandRun can report whether the scenario must keep waiting.
 * PreloadCommand does the same for pre-commands and IsPreCommandRun. Awake must fill the
 * pre-command list before PreloadCommand can match anything. Commands read their arguments through
 * GetCommand, which applies a default and CUser.TextReplace.
 */
using Core.Base;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class CommandController : CachedMonoSingleton<CommandController>
{
	private ICommand m_RunCommand = null;
	private IPreCommand m_RunPreCommand = null;
	/// <summary>
	/// LoadCommand stops at the first entry whose Tag matches, so the order of this list decides
	/// which instance handles a tag if two share one. Each instance is shared across every line
	/// with its tag, so its fields persist between calls.
	/// </summary>
	private readonly List<ICommand> m_commandList = new List<ICommand> {
		new JumpScene (),
		new SetBg(),
		new DelBg(),
		new SetUiBg(),
		new SetImg(),
		new DelImg(),
		new SetName(),
		new SetFont(),
		new SetBgm(),
		new PlaySE(),
		new StopSE(),
		new BgmStop(),
		new loadscene(),
		new SelectItem(),
		new JumpScenario(),
		new SetScreen(),
		new ScreenOff(),
		new ClearBG(),
		new SetStill(),
		new DelStill(),
		new SetChara(),
		new DelChara(),
		new MoveChara(),
		new SetBoader(),
		new SetMask(),
		new DelMask(),
		new SetTelephone(),
		new ShowTelephoneButton(),
		new EndTelephone(),
		new HideTelephone(),
		new ShowMessage(),
		new SetStoryMessage(),
		new MessageNext(),
		new MessageWait(),
		new ShowText3D(),
		new MoveText3D(),
		new DelText3D(),
		new WaitTimer(),
		new MessageWindow(),
		new Vibrate(),
		new ChangeFace(),
		new SystemButton(),
		new Shake(),
		new ShakeChara(),
		new Shake3dtext(),
		new autonext(),
		new StoryTitleEffectCmd(),
		new StoryTitleEffectCloseCmd(),
		new TapWait(),
		new Set3DMask(),
		new Del3dMask(),
		new PlayVoice(),
		new StopVoice(),
		new AddScene(),
		new Addscene(),
		new SetHaremPos(),
		new SetHaremStart(),
		new SetHaremVoice(),
		new SetHaremChara(),
		new SetHaremEnd(),
		new StartSidestory(),
		new SetSprite(),
		new DelSprite(),
		new MoveSprite(),
		new addlogmessage(),
	};
	/// <summary>
	/// Filled in Awake with the same instances as m_commandList, so state a pre-command sets is
	/// seen by the matching Command call on that object.
	/// </summary>
	private List<IPreCommand> m_preCommandList = new List<IPreCommand>();

	/// <summary>
	/// 最後に実行したコマンドが終了していなければtrueを返す
	/// </summary>
	public bool IsCommandRun()
	{
		// m_RunCommandがnullなら、通常以外のタグ
		// nullなら動かしていないことになる
		if (m_RunCommand == null) {
			// Null means either nothing has run yet or the last command ran with wait=false.
			return false;
		}

		return !m_RunCommand.IsEnd;
	}

	/// <summary>
	/// 最後に実行したプリコマンドが終了していなければtrueを返す
	/// </summary>
	public bool IsPreCommandRun()
	{
		if (m_RunPreCommand == null) {
			return false;
		}
		
		return !m_RunPreCommand.IsEnd;
	}

	public void PreloadCommand(string line)
	{
		// コマンド解析
		Dictionary<string,string> commands = CommandAnalytics (line);
		
		// コマンド実行
		foreach (var command in m_preCommandList) {
			// Unlike LoadCommand there is no early return: every matching pre-command runs, and
			// the last one becomes m_RunPreCommand.
			if(command.Tag == commands["tag"]){
				command.PreCommand(commands);
				m_RunPreCommand = command;
				Debug.Log ("PreCommand:" + command.Tag);
			}
		}
	}

	public bool LoadCommand(string line)
	{
		// コマンド解析
		Dictionary<string,string> commands = CommandAnalytics (line);
		
		// コマンド実行
		foreach (var command in m_commandList) {
			if(command.Tag == commands["tag"]){
				command.Command(commands);
				// The command has already been executed at this point; wait only decides whether
				// its IsEnd is tracked. For example, "@voice resource=a wait=false" plays the
				// voice but IsCommandRun returns false at once. A value other than true/false
				// makes Convert.ToBoolean throw FormatException.
				string wait = GetCommand("wait", commands, "true");
				if (Convert.ToBoolean(wait)) {
					m_RunCommand = command;
				} else {
					m_RunCommand = null;
				}
				// 一度回したら終了
				Debug.Log ("Command:" + line);
				return true;
			}
		}
		// Also reached for lines with no "@", whose tag is parsed as an empty string.
		return false;
	}

	// 指定行からコマンド内容を解析する
	public Dictionary<string, string> CommandAnalytics(string line)
	{
		// 文字列から、キーと値のセットを取得
		Dictionary<string, string> commands = new Dictionary<string, string>();
		
		// 改行文字が含まれている場合、それを除去しておくと処理がスムーズに進む
		int normal_end_pos = line.IndexOf("\n");
		
		if (normal_end_pos != -1) 
		{
			// Only the text before the first "\n" is parsed, so arguments on later lines are
			// ignored.
			line = line.Substring(0,normal_end_pos);
		}
		
		//////////////////////////////////////////////////////////////////////////////
		// 第1ステップ、タグの取得
		//////////////////////////////////////////////////////////////////////////////
		
		// タグを取得する
		Match tag_match = Regex.Match(line, @"@(\S+)");
		
		// タグ本体を取り出しておく
		commands.Add("tag", tag_match.Groups[1].ToString());
		
		//////////////////////////////////////////////////////////////////////////////
		// 第2ステップ、操作値を取得する
		//////////////////////////////////////////////////////////////////////////////
		
		// まず、スペースが含まれている箇所を探し、スペースで区切る(フォーマットはgame z=30 などであるため)
		Regex command_split_reg = new Regex(@"\s(\S+)=(\S+)");
		
		// マッチングを行う
		MatchCollection command_match = command_split_reg.Matches(line);
		
		// ここからはコマンドごとに文章が別れ、それぞれにイコール記号が含まれており、それを条件とするため、
		// それらをループで回す
		foreach (Match comm in command_match) 
		{
			// コマンドを取得する
			string comm_str = comm.Groups[0].ToString().Substring(1);		// 最初のスペースを削除しておく
			
			// コマンドからイコール記号を削除する
			string key = "";
			string val = "";
			
			// Keys and values cannot hold whitespace, since both regex groups are \S+. The key
			// ends at the first "=": "@title chapter=1 x=a=b" gives tag "title", chapter "1", key
			// "x" with value "a=b".
			int s = comm_str.IndexOf ("=");
			key = comm_str.Substring (0, s);
			val = comm_str.Substring (s + 1);
			
			// Dictionary.Add below throws ArgumentException for a key that is already present.
			// This includes an argument named "tag", which would collide with the parsed tag.
			DebugCommon.ASSERT(!commands.ContainsKey(key) , string.Format( "スクリプトエラー！\n2つコマンドとなるキーが選択されました。【{0}】", line) );
			
			commands.Add (key, val);
		}
		
		return commands;
	}
	
	/// <summary>
	/// Any command class that also implements IPreCommand is registered for PreloadCommand here, so
	/// a command only needs to be added to m_commandList.
	/// </summary>
	void Awake()
	{
		foreach (var item in m_commandList) {
			var command = item as IPreCommand;
			if (command != null) {
				m_preCommandList.Add (command);
			}
		}
	}

	public static string GetCommand(string key,Dictionary<string, string>command, string Default = "")
	{
		// TextReplace is applied only to values present in the line; the Default is returned
		// unchanged.
		if (command.ContainsKey (key)) {
            CUser user = new CUser();
            return user.TextReplace(command[key]);
		}
		return Default;
	}
}
