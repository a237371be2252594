/*
 * Runs a grid match puzzle: it builds a blockTotalY × blockTotalX grid of Block clones, lets the
 * player catch a block and swap it with a neighbour, finds runs of at least blockReleaseCount
 * same-coloured blocks, and refills columns after matched blocks go. Each unpaused frame, Update
 * advances swap input, the match judge, release completion, combo reset and the hint, in that
 * order. The stages hand off through shared counters and flags: judgeFlag, fallTotal,
 * releaseTotal, releaseFinish and swapTotal decide when each stage may run, and this class only
 * reads swapTotal. A swap is kept only if it makes a run; ReleaseFinish then drops column contents
 * into the freed cells and counts the falls that the next judge pass waits for.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BlockManager : MonoBehaviour
{
	public Camera eyeCamera;
	/// <summary>
	/// Template block: it supplies the parent, base local position, scale and sprite count for
	/// every grid cell, and it is deactivated once the grid is built.
	/// </summary>
	public Block blockBase;
	/// <summary>
	/// Grid size. blocks is allocated from these only the first time CreateBlocks runs, so changing
	/// them afterwards does not resize the grid.
	/// </summary>
	public int blockTotalX = 9;
	public int blockTotalY = 9;
	/// <summary>
	/// Spacing between cell centres in local units: columns step right by blockOffsetX and rows
	/// step down by blockOffsetY from blockBase. blockOffsetY is also the drop distance given to
	/// each block shifted down one row.
	/// </summary>
	public float blockOffsetX = 10;
	public float blockOffsetY = 10;
	/// <summary>
	/// Extra height a refilled top-row block starts above its slot, added on top of blockOffsetY.
	/// </summary>
	public float blockCreateHeight = 180;
	[HideInInspector]
	public Block[,] blocks;
	/// <summary>
	/// Shortest same-colour run that counts as a match. Grid generation, SameCheck, Judge and
	/// UpdateBlockRelease all use it.
	/// </summary>
	public int blockReleaseCount = 5;
	/// <summary>
	/// Callbacks run in list order at the end of each ReleaseFinish, after the columns have been
	/// refilled.
	/// </summary>
	public List<Action> blockReleaseFuncs = new List<Action>();
	public float blockReleaseTime = 0.2f;

	[HideInInspector]
	public int plateTotal;

	[HideInInspector]
	public int clearBlockATotal;
	[HideInInspector]
	public int clearBlockBTotal;
	[HideInInspector]
	public int clearBlockCTotal;

	/// <summary>
	/// catchBlock is the selected block and swapBlock its chosen neighbour. catchPos is the pointer
	/// position at the catch and serves as the drag origin.
	/// </summary>
	private Block catchBlock;
	private Block swapBlock;
	private Vector3 catchPos;
	/// <summary>
	/// Phase in radians, stepped by 0.1 each frame from -π to past π. One pulse cycle therefore
	/// takes about 64 frames, whatever the frame time.
	/// </summary>
	private float catchCurve;
	[HideInInspector]
	public int swapTotal;
	/// <summary>
	/// Scratch storage reused by BlockSwap when exchanging values.
	/// </summary>
	private Vector3 vecTemp;
	private int intTemp;
	private Block.Status statusTemp;
	private Block.Type typeTemp;
	[HideInInspector]
	public bool judgeFlag;
	[HideInInspector]
	public int fallTotal;
	/// <summary>
	/// Timers for the 3-second fallbacks in UpdateJudge and UpdateBlockRelease.
	/// </summary>
	private float fallWaitTime;
	private float releaseWaitTime;
	[HideInInspector]
	public bool releaseFlag;
	[HideInInspector]
	public int releaseFinish;
	[HideInInspector]
	public int releaseTotal;
	/// <summary>
	/// Increased once per finished release pass and reset to zero whenever the board is idle.
	/// </summary>
	[HideInInspector]
	public int comboCount;
	/// <summary>
	/// Makes the hint search run only once per idle period. It is re-armed whenever anything moves.
	/// </summary>
	private bool canSameCheckFlag = true;
	private Block hintBlockA;
	private Block hintBlockB;
	private List<Block> hintBlockAList = new List<Block>();
	private List<Block> hintBlockBList = new List<Block>();
	private float hintTimer;
	/// <summary>
	/// Seconds of idle time before the hint pair starts pulsing.
	/// </summary>
	public float hintTime = 3;
	[HideInInspector]
	public bool stopFlag;
	
	void Start()
	{
		Init();
	}
	//初期化
	public void Init()
	{
		// Safe to call again: CreateBlocks reuses the existing cells and resets their state
		// instead of instantiating new ones.
		CreateBlocks();
		InitStop ();
		InitSwap();
		InitJudge();
		InitBlockRelease();
		InitCombo ();
		InitHint ();
	}
	//更新
	void Update()
	{
		//ストップしているなら処理を行わない
		if(stopFlag)
		{
			return;
		}

		// Order matters. UpdateBlockRelease runs before UpdateCombo, so after a pass that drops
		// blocks fallTotal is already non-zero when the combo check runs, and the combo survives
		// into the next judge.
		UpdateSwap();
		UpdateJudge();
		UpdateBlockRelease();
		UpdateCombo ();
		UpdateHint ();
	}
	//ブロック生成
	public void CreateBlocks()
	{
		//NULLチェック
		if (this.blockBase == null)
		{
			Debug.LogError ("blockBaseが指定されていません");

			return;
		}
		// A missing sprite is only logged; generation continues.
		if (this.blockBase.sprite == null)
		{
			Debug.LogError ("spriteが指定されていません");
		}

		//生成されているか判定
		if (this.blocks == null)
		{
			//サイズ分生成
			this.blocks = new Block[this.blockTotalY, this.blockTotalX];
		}

		//ブロックの数を初期化
		this.plateTotal = 0;

		//クリア数を初期化
		this.clearBlockATotal = 0;
		this.clearBlockBTotal = 0;
		this.clearBlockCTotal = 0;

		//座標を仮設定してブロック配置
		Vector3 pos;
		for (int y = 0; y < this.blockTotalY; ++y)
		{
			for (int x = 0; x < this.blockTotalX; ++x)
			{
				// Cells that already exist are kept, so a rebuild only resets their position,
				// state and colour.
				if (this.blocks[y, x] == null)
				{
					//ブロック生成
					this.blocks [y, x] = (Instantiate (this.blockBase.gameObject) as GameObject).GetComponent<Block> ();
					this.blocks [y, x].transform.parent = this.blockBase.transform.parent;
					this.blocks [y, x].name = "Block" + y + "_" + x;
				}

				//座標を一旦代入
				pos = this.blocks [y, x].transform.localPosition;

				//座標設定
				pos.x = this.blockBase.transform.localPosition.x + this.blockOffsetX * x;
				pos.y = this.blockBase.transform.localPosition.y - this.blockOffsetY * y;

				//座標を戻す
				this.blocks [y, x].transform.localPosition = pos;
				//スケールを設定
				this.blocks [y, x].transform.localScale = this.blockBase.transform.localScale;
				//角度を初期化
				this.blocks [y, x].sprite.transform.localEulerAngles = Vector3.zero;
				//ステータスを設定
				this.blocks [y, x].releaseFlag = false;
				this.blocks [y, x].status = Block.Status.Wait;
				this.blocks [y, x].indexX = x;
				this.blocks [y, x].indexY = y;
				this.blocks [y, x].SetType (Block.Type.Normal);
				// blockPos is later copied to the sprite's local position; here it starts at zero.
				this.blocks [y, x].blockPos = Vector3.zero;
				//ブロックの色を設定（揃わないようにする）
				for (int i = 0; ; ++i)
				{
					if (i > 100)
					{
						Debug.Log ("error");
						break;
					}

					bool flag = false;

					this.blocks [y, x].ChangeBlockColor (UnityEngine.Random.Range (0, this.blocks [y, x].spriteNames.Count));

					// With blockReleaseCount 5, the flag is set only when j reaches 4, meaning all
					// four cells to the left share the new colour. Any mismatch or the grid edge
					// breaks out first.
					for (int j = 1; j < this.blockReleaseCount; ++j)
					{
						if (x - j >= 0 && this.blocks [y, x].blockColor == this.blocks [y, x - j].blockColor)
						{
							if (j >= this.blockReleaseCount - 1)
							{
								flag = true;
							}
						}
						else
						{
							break;
						}
					}

					if (flag)
					{
						continue;
					}

					for (int j = 1; j < this.blockReleaseCount; ++j)
					{
						if (y - j >= 0 && this.blocks [y, x].blockColor == this.blocks [y - j, x].blockColor)
						{
							if (j >= this.blockReleaseCount - 1)
							{
								flag = true;
							}
						}
						else
						{
							break;
						}
					}

					if (flag)
					{
						continue;
					}

					break;
				}
				//ステージデータがある場合、プレートを設定
				if (StageData.stageNumber != -1)
				{
					//ステージ構造データの指定位置のchar取得
					char cType = StageData.plateData [StageData.stageNumber - 1] [x + y * this.blockTotalX];
					//プレート
					if (cType >= '0' && cType <= '9')
					{
						// '0' gives life 0 and is not counted in plateTotal.
						int plateLife = cType - '0';
						//プレートの耐久力を設定
						this.blocks [y, x].SetPlateLife (plateLife);
						//耐久力があればTotal増加
						if (plateLife > 0)
						{
							this.plateTotal++;
						}
					}
					//クリアブロック
					else if (cType >= 'a' && cType <= 'z')
					{
						// A letter fixes the colour by its alphabet position ('a' is 0),
						// overriding the random colour chosen above.
						int blockColor = cType - 'a';
						this.blocks [y, x].ChangeBlockColor (blockColor);
						this.blocks [y, x].SetType (Block.Type.ClearBlock);
						//Totalの増加
						switch (cType)
						{
						case 'a':
							this.clearBlockATotal++;
							break;
						case 'b':
							this.clearBlockBTotal++;
							break;
						case 'c':
							this.clearBlockCTotal++;
							break;
						}
					}
					//出現済
					else if (cType == '*')
					{
						// Hidden cells are skipped by catching, SameCheck, Judge and the hint
						// search.
						this.blocks [y, x].SetHideFlag (true);
					}
				}
			}
		}

		//使わないのでベースブロックを非アクティブ化（非表示）
		this.blockBase.gameObject.SetActive (false);
	}
	//スワップの初期化
	private void InitSwap()
	{
		this.catchBlock = null;
		this.swapBlock = null;
	}
	//スワップの更新
	private void UpdateSwap ()
	{
		//キャッチ数値算出
		this.catchCurve = (this.catchCurve < Mathf.PI) ? this.catchCurve + 0.1f : -Mathf.PI;
		//サイン波
		float curve = Mathf.Sin (this.catchCurve);

		//左クリック
		if (Input.GetMouseButtonDown (0))
		{
			this.Catch ();
		}

		if (this.catchBlock != null)
		{
			// The caught block's sprite pulses between 0.75 and 1.25 of its normal size.
			this.catchBlock.sprite.transform.localScale = Vector3.one * (1 + curve * 0.25f);

			//左クリック長押し中か、スワップ先が決まったなら
			if ((Input.GetMouseButton (0) == true) || this.swapBlock != null)
			{
				this.SwapJudge ();
			}
		}
	}
	//キャッチ判定
	private void Catch ()
	{
		// Checks every cell for the centre nearest the pointer in screen space, so it needs
		// eyeCamera and a built grid.
		Vector3 mousePos = Input.mousePosition;
		//Mathf.Infinity
		float minDis = 1000000.0f;
		float dis;
		// Finds the block nearest the pointer in screen pixels.
		Block nearBlock = null;

		//クリックした位置に最も近いブロックを探す
		for (int x = 0; x < this.blockTotalX; ++x)
		{
			for (int y = 0; y < this.blockTotalY; ++y)
			{
				//マウスとブロックの距離
				dis = Vector2.Distance (this.eyeCamera.WorldToScreenPoint (this.blocks [y, x].transform.position), mousePos);
				//今回の物が最も近いなら
				if (dis < minDis)
				{
					//距離記憶
					minDis = dis;
					//ブロック脳内オフセット
					nearBlock = this.blocks [y, x];
				}
			}
		}
		//非表示ブロックはキャッチしない
		if (nearBlock.hideFlag)
		{
			return;
		}

		//キャッチ済か
		if (this.catchBlock != null)
		{
			//今回のキャッチ位置が前回と隣同士か
			int judge = Mathf.Abs (nearBlock.indexX - this.catchBlock.indexX) + Mathf.Abs (nearBlock.indexY - this.catchBlock.indexY);
			//隣同士なら
			if (judge <= 1)
			{
				//全く同じキャッチ場所ならバグの原因になるので処理終了
				if (judge == 0)
				{
					return;
				}

				//スワップブロック決定
				this.swapBlock = nearBlock;
				//終了
				return;
			}
			//キャッチしていない判定
			else
			{
				//拡大を解除
				this.catchBlock.sprite.transform.localScale = Vector3.one;
			}
		}

		//条件を満たしているかの判定
		this.catchPos = mousePos;
		this.catchBlock = nearBlock;

		// minDis holds the pointer's screen distance to the nearest centre, so a click farther than
		// blockOffsetX from every block catches nothing.
		if (this.catchBlock.status != Block.Status.Wait || this.catchBlock.releaseFlag || minDis > this.blockOffsetX)
		{
			catchBlock = null;
		}
	}
	//スワップ先判定
	private void SwapJudge ()
	{
		//スワップ先が決まっているか
		if (this.swapBlock == null)
		{
			//マウスの現在位置
			Vector3 mousePos = Input.mousePosition;
			//Mathf.Infinity
			float minDis = 1000000.0f;
			float dis;
			Block nearBlock = null;

			//クリックした位置に最も近いブロックを探す
			for (int x = 0; x < this.blockTotalX; ++x)
			{
				for (int y = 0; y < this.blockTotalY; ++y)
				{
					//マウスとブロックの距離
					dis = Vector2.Distance (this.eyeCamera.WorldToScreenPoint (this.blocks [y, x].transform.position), mousePos);
					//今回の物が最も近いなら
					if (dis < minDis)
					{
						//距離記憶
						minDis = dis;
						//ブロック脳内オフセット
						nearBlock = this.blocks [y, x];
					}
				}
			}

			//キャッチ位置と等しくないか
			if (nearBlock != null && nearBlock.indexX == this.catchBlock.indexX && nearBlock.indexY == this.catchBlock.indexY)
			{
				//入れ換えない
				return;
			}

			//前と今回の座標の差分
			Vector3 difPos = mousePos - this.catchPos;
			//横移動か縦移動か
			if (Mathf.Abs (difPos.x) > Mathf.Abs (difPos.y))
			{
				//マイナスか
				if (difPos.x < 0)
				{
					//はみ出ていないか
					if (catchBlock.indexX - 1 >= 0)
					{
						//左
						swapBlock = blocks [catchBlock.indexY, catchBlock.indexX - 1];
					}
					//はみ出ているので入れ替えない
					else
					{
						this.CancelCatch ();
						return;
					}
				}
				else
				{
					//はみ出ていないか
					if (catchBlock.indexX + 1 < blockTotalX)
					{
						//右
						swapBlock = blocks [catchBlock.indexY, catchBlock.indexX + 1];
					}
					//はみ出ているので入れ替えない
					else
					{
						this.CancelCatch ();
						return;
					}
				}
			}
			else
			{
				//プラスか
				if (difPos.y > 0)
				{
					//はみ出ていないか
					if (catchBlock.indexY - 1 >= 0)
					{
						//上
						swapBlock = blocks [catchBlock.indexY - 1, catchBlock.indexX];
					}
					//はみ出ているので入れ替えない
					else
					{
						this.CancelCatch ();
						return;
					}
				}
				else
				{
					//はみ出ていないか
					if (catchBlock.indexY + 1 < blockTotalY)
					{
						//下
						swapBlock = blocks [catchBlock.indexY + 1, catchBlock.indexX];
					}
					//はみ出ているので入れ替えない
					else
					{
						this.CancelCatch ();
						return;
					}
				}
			}
		}

		//ブロック消滅演出中なら処理を行わない
		if (releaseFlag)
		{
			return;
		}
		//リリースフラグOR待機状態以外なら入れ換え不可
		if (this.swapBlock.releaseFlag || this.swapBlock.status != Block.Status.Wait 
			|| this.catchBlock.releaseFlag || this.catchBlock.status != Block.Status.Wait)
		{
			
		}
		else
		{
			//スワップ先が非表示ブロックなら入れ替えない
			if (this.swapBlock.hideFlag)
			{
				this.CancelCatch ();
				return;
			}

			//スワップしても消えているか判定
			bool success = SwapSuccess (catchBlock, swapBlock);
			//消える場合スワップさせる
			if (success)
			{
				BlockSwap (catchBlock, swapBlock);
			}

			//Tween処理
			this.catchBlock.SwapStart (this.swapBlock, success);
			this.swapBlock.SwapStart (this.catchBlock, success);
		}

		//キャッチ解除
		this.CancelCatch ();
	}
	//キャッチ解除
	private void CancelCatch ()
	{
		// Requires catchBlock to be set: it restores that block's scale before clearing both
		// selections.
		this.catchBlock.sprite.transform.localScale = Vector3.one;
		this.catchBlock = null;
		this.swapBlock = null;
	}
	//スワップ後に消えるかを判定
	private bool SwapSuccess (Block blockA, Block blockB)
	{
		//入れ替える
		BlockSwap (blockA, blockB);
		//指定数以上１列に並んでいるか
		bool success = this.SameCheck (blockA) || this.SameCheck (blockB);
		//元に戻す
		BlockSwap (blockA, blockB);
		//戻り値
		return success;
	}
	//同色ブロックのチェック
	private bool SameCheck (Block center)
	{
		// Looks only within blockReleaseCount cells on either side of center in its row and
		// column, clamped to the grid. It counts consecutive cells that share center's colour and
		// are waiting, not clear blocks, not flagged and not hidden. Example with
		// blockReleaseCount 5 on a 9-wide row: center at x 2 scans x 0 to 7.
		Block block;
		//横並び
		int xSame = 0;
		//縦並び
		int ySame = 0;
		int xFirst = center.indexX - this.blockReleaseCount;
		int xEnd = center.indexX + this.blockReleaseCount;
		int yFirst = center.indexY - this.blockReleaseCount;
		int yEnd = center.indexY + this.blockReleaseCount;
		// 配列外なら配列内に戻す
		if (xFirst < 0)
		{	xFirst = 0;	}
		if (xEnd >= this.blockTotalX)
		{	xEnd = this.blockTotalX -1;	}
		if (yFirst < 0)
		{	yFirst = 0;	}
		if (yEnd >= this.blockTotalY)
		{	yEnd = this.blockTotalY - 1;	}


		//横並びチェック
		for (int x = xFirst; x <= xEnd; ++x)
		{
			block = this.blocks [center.indexY, x];

			//中心のブロックと色が同じならカウントをプラス
			if (block.blockColor == center.blockColor && block.status == Block.Status.Wait 
				&& block.type != Block.Type.ClearBlock && !block.releaseFlag && !block.hideFlag)
			{
				xSame++;
			}
			// 横に指定数以上揃っているかどうかの判定
			else
			{
				// A run broken by a non-matching cell still counts if it had already reached the
				// threshold; otherwise the count restarts.
				if (xSame >= this.blockReleaseCount)
				{
					break;
				}

				xSame = 0;
			}
		}
		//縦並びチェック
		for (int y = yFirst; y <= yEnd; ++y)
		{
			block = this.blocks [y, center.indexX];

			//中心のブロックと色が同じならカウントをプラス
			if (block.blockColor == center.blockColor && block.status == Block.Status.Wait 
				&& block.type != Block.Type.ClearBlock && !block.releaseFlag && !block.hideFlag)
			{
				ySame++;
			}
			// 縦に指定数以上揃っているかどうかの判定
			else
			{
				if (ySame >= this.blockReleaseCount)
				{
					break;
				}

				ySame = 0;
			}
		}

		//指定数以上並んでいるかどうかで判定
		if (xSame >= this.blockReleaseCount || ySame >= this.blockReleaseCount)
		{
			return true;
		}

		return false;
	}
	//スワップの実処理
	private void BlockSwap (Block blockA, Block blockB)
	{
		//色を入れ替え
		this.intTemp = blockA.blockColor;
		blockA.ChangeBlockColor (blockB.blockColor);
		blockB.ChangeBlockColor (this.intTemp);

		//ステータス入れ替え
		this.statusTemp = blockA.status;
		blockA.status = blockB.status;
		blockB.status = this.statusTemp;

		//リリースフラグ入れ替え
		bool flagTemp = blockA.releaseFlag;
		blockA.releaseFlag = blockB.releaseFlag;
		blockB.releaseFlag = flagTemp;

		//変更先タイプ入れ替え
		this.typeTemp = blockA.changeType;
		blockA.changeType = blockB.changeType;
		blockB.changeType = this.typeTemp;

		//ブロック用座標入れ替え
		this.vecTemp = blockA.blockPos;
		blockA.blockPos = blockB.blockPos;
		blockB.blockPos = this.vecTemp;

		//スケール入れ替え
		this.vecTemp = blockA.transform.localScale;
		blockA.transform.localScale = blockB.transform.localScale;
		blockB.transform.localScale = this.vecTemp;

		//タイプ入れ替え
		this.typeTemp = blockA.type;
		blockA.SetType (blockB.type);
		blockB.SetType (this.typeTemp);
	}
	//判定の初期化
	private void InitJudge()
	{
		this.judgeFlag = false;
		this.fallTotal = 0;
	}
	//判定の更新
	private void UpdateJudge()
	{
		// Judging waits until swapTotal and fallTotal are both zero. If fallTotal stays above zero
		// for more than 3 seconds it is forced to zero, so judging still happens on the next
		// frame.
		if (this.judgeFlag && this.swapTotal == 0)
		{
			if (this.fallTotal == 0)
			{
				this.fallWaitTime = 0.0f;
				this.judgeFlag = false;
				this.Judge ();
			}
			else
			{
				//落ち続けた場合待つ時間を加算
				this.fallWaitTime += Time.deltaTime;
				//リミット時間を超えると強制的にプラス判定
				if (this.fallWaitTime > 3)
				{
					this.fallTotal = 0;
				}
			}
		}
	}
	//同色アイテムを探して消す
	private void Judge()
	{
		//個数
		int same = 0;
		//色
		int color = 0;

		//横軸
		for (int y = 0; y < this.blockTotalY; ++y)
		{
			int x;
			for (x = 0; x < this.blockTotalX; ++x)
			{
				//条件を満たすか
				if (same == 0)
				{
					//色を記憶
					color = this.blocks [y, x].blockColor;
				}

				//現在のブロックと判断中のブロックが同じ色かどうか
				if (this.blocks [y, x].blockColor == color && this.blocks [y, x].status == Block.Status.Wait 
					&& this.blocks [y, x].type != Block.Type.ClearBlock && !this.blocks [y, x].hideFlag)
				{
					same++;
				}
				else
				{
					//同じ色の個数が5個以上ならリリースの演出に入る
					BlockReleaseStartX (x, y, same);
					//最初のブロック判定
					same = this.blocks [y, x].hideFlag || this.blocks [y, x].type == Block.Type.ClearBlock ? 0 : 1;
					//色を記憶
					color = this.blocks [y, x].blockColor;
				}
			}

			//同じ色の個数が5個以上ならリリースの演出に入る
			BlockReleaseStartX (x, y, same);

			//同じ色の個数のカウントを初期化
			same = 0;
		}
		//縦軸
		for (int x = 0; x < this.blockTotalX; ++x)
		{
			int y;
			for (y = 0; y < this.blockTotalY; ++y)
			{
				//条件を満たすか
				if (same == 0)
				{
					//色を記憶
					color = this.blocks [y, x].blockColor;
				}

				//現在のブロックと判断中のブロックが同じ色かどうか
				if (this.blocks [y, x].blockColor == color && this.blocks [y, x].status == Block.Status.Wait 
					&& this.blocks [y, x].type != Block.Type.ClearBlock && !this.blocks [y, x].hideFlag)
				{
					same++;
				}
				else
				{
					//同じ色の個数が5個以上ならリリースの演出に入る
					BlockReleaseStartY (x, y, same);
					//最初のブロック判定
					same = this.blocks [y, x].hideFlag || this.blocks [y, x].type == Block.Type.ClearBlock ? 0 : 1;
					//色を記憶
					color = this.blocks [y, x].blockColor;
				}
			}

			//同じ色の個数が5個以上ならリリースの演出に入る
			BlockReleaseStartY (x, y, same);

			//同じ色の個数のカウントを初期化
			same = 0;
		}

		//横軸から判定した後に開放処理の開始
		for (int y = 0; y < this.blockTotalY; ++y)
		{
			for (int x = 0; x < this.blockTotalX; ++x)
			{
				//開放処理の開始
				if (this.blocks [y, x].xReleaseFlag)
				{
					this.blocks [y, x].ReleaseTweenStart ();
				}
				//フラグを下す
				this.blocks [y, x].xReleaseFlag = false;
			}
		}

		//判定開始フラグOFF
		this.judgeFlag = false;
	}
	//リリースの演出に入る（横軸）
	private void BlockReleaseStartX (int x, int y, int same)
	{
		//5個以上あればリリースの演出に入る
		if (same >= this.blockReleaseCount)
		{
			// Run cells are x - 1 back to x - same. The middle one (i equal to same / 2) becomes a
			// special block instead: a Bomb for a run of exactly 4, reachable only when
			// blockReleaseCount is 4 or less, or a SameColorRelease for 5 or more. Example: a run
			// of 5 reported at x 7 covers x 2 to 6 and converts x 4.
			for (int i = 0; i < same; ++i)
			{
				//爆弾設置
				if (same == 4 && i == same / 2)
				{
					this.blocks [y, x - i - 1].TypeChangeTweenStart (Block.Type.Bomb);
				}
				else if (same >= 5 && i == same / 2)
				{
					//色同時放出ブロック
					this.blocks [y, x - i - 1].TypeChangeTweenStart (Block.Type.SameColorRelease);
				}
				else
				{
					this.blocks [y, x - i - 1].xReleaseFlag = true;
				}
			}
		}
	}
	//リリースの演出に入る（縦軸）
	private void BlockReleaseStartY (int x, int y, int same)
	{
		//5個以上あればリリースの演出に入る
		if (same >= this.blockReleaseCount)
		{
			// Works like the row version, except a cell already marked by a row run becomes a
			// LineRelease, so the crossing of a row match and a column match turns into that type.
			// Other cells start releasing at once.
			for (int i = 0; i < same; ++i)
			{
				//爆弾設置
				if (same == 4 && i == same / 2)
				{
					this.blocks [y - i - 1, x].TypeChangeTweenStart (Block.Type.Bomb);
				}
				else if (same >= 5 && i == same / 2)
				{
					//色同時放出ブロック
					this.blocks [y - i - 1, x].TypeChangeTweenStart (Block.Type.SameColorRelease);
				}
				else if (this.blocks [y - i - 1, x].xReleaseFlag)
				{
					//光線放出ブロック
					this.blocks [y - i - 1, x].TypeChangeTweenStart (Block.Type.LineRelease);
				}
				else
				{
					this.blocks [y - i - 1, x].ReleaseTweenStart ();
				}
			}
		}
	}

	//ブロック消滅の初期化
	private void InitBlockRelease()
	{
		//ブロック消滅演出中かどうかのフラグ
		this.releaseFlag = false;
		//ブロック消滅演出が終わった数
		this.releaseFinish = 0;
		//ブロック消滅演出を行う数
		this.releaseTotal = 0;
	}
	//ブロック消滅の更新
	private void UpdateBlockRelease()
	{
		//リリース数の条件を満たしているか
		if (this.releaseTotal >= this.blockReleaseCount && this.swapTotal == 0)
		{
			//条件を満たしているか
			if (this.releaseFinish >= this.releaseTotal)
			{
				this.releaseWaitTime = 0.0f;
				//コンボ数を加算
				this.comboCount++;
				//初期化
				this.ReleaseFinish ();
			}
			else
			{
				//リリースが正常に行われない場合待って空のブロックを開放する
				this.releaseWaitTime += Time.deltaTime;
				if (this.releaseWaitTime > 3)
				{
					this.releaseFinish = this.releaseTotal;
				}
			}
		}
	}
	//ブロック消滅処理終了
    private void ReleaseFinish()
    {
		//リリースフラグの位置を落とす
		for (int x = 0; x < this.blockTotalX; ++x)
		{
			// Columns are walked bottom to top. The while repeats on the same cell because each
			// BlockReleaseAndCreate pulls the block above into it. Each call clears one release
			// flag in the column, so the loop ends once the cell holds an unflagged block.
			for (int y = this.blockTotalY - 1; y >= 0; --y)
			{
				while (true)
				{
					if (this.blocks [y, x].releaseFlag)
					{
						//ブロックを開放
						BlockReleaseAndCreate (x, y);
					}
					else
					{
						break;
					}
				}
			}
		}
		//ブロックを出現させる時の処理を行う
		for (int i = 0; i < blockReleaseFuncs.Count; ++i)
		{
			// Runs after every column is refilled, so callbacks see the settled grid data.
			blockReleaseFuncs [i] ();
		}

        //判定用の数値を初期化
        this.releaseFinish = 0;
        this.releaseTotal = 0;
        //ブロックリリースフラグを下す
        this.releaseFlag = false;
    }
	//ブロック消滅＆ブロック作成
	public void BlockReleaseAndCreate (int idxX, int idxY)
	{
		//変更でリリースさせるブロックの場合
		if (this.blocks [idxY, idxX].changeType != Block.Type.Normal)
		{
			// A block with a pending changeType is not removed: it stays in its slot, takes that
			// type with its sprite reset, and returns without any fall.
			this.blocks [idxY, idxX].releaseFlag = false;
			this.blocks [idxY, idxX].sprite.transform.localEulerAngles = Vector3.zero;
			this.blocks [idxY, idxX].sprite.transform.localScale = Vector3.one;
			this.blocks [idxY, idxX].SetType (this.blocks [idxY, idxX].changeType);
			this.blocks [idxY, idxX].changeType = Block.Type.Normal;
			return;
		}

        //リリースと指定場所より一つ上のブロックとのスワップを繰り返し、リリース場所を一番下に持ってくる処理
        for (int y = idxY; y > 0; --y)
        {
            //入れ替え
            BlockSwap (this.blocks [y, idxX], this.blocks [y - 1, idxX]);
			//落下数の増加
			if (this.blocks [y, idxX].status == Block.Status.Wait)
			{
				// The loop bubbles the released data upward by swapping pairs. A block counts
				// toward fallTotal only on its first move out of Wait, so a block that drops
				// several rows is counted once.
				this.fallTotal++;
			}
			//落下させる
			this.blocks [y, idxX].status = Block.Status.Fall;
			// Each one-row drop raises the sprite offset by blockOffsetY, so the sprite starts
			// where it was. A block that drops two rows ends up 2 × blockOffsetY above its slot.
			this.blocks [y, idxX].blockPos.y += this.blockOffsetY;
			this.blocks [y, idxX].sprite.transform.localEulerAngles = Vector3.zero;
			this.blocks [y, idxX].sprite.transform.localPosition = this.blocks [y, idxX].blockPos;
			this.blocks [y, idxX].sprite.transform.localScale = Vector3.one;
        }
		//落下数の増加
		if (this.blocks [0, idxX].status == Block.Status.Wait)
		{
			this.fallTotal++;
		}
        //1段目のブロックを補充
		this.blocks [0, idxX].ChangeBlockColor (UnityEngine.Random.Range (0, this.blocks [0, idxX].spriteNames.Count));
		this.blocks [0, idxX].TypeRandom ();
		this.blocks [0, idxX].status = Block.Status.Fall;
		this.blocks [0, idxX].releaseFlag = false;
		this.blocks [0, idxX].blockPos.y += this.blockOffsetY + this.blockCreateHeight;
		this.blocks [0, idxX].sprite.transform.localEulerAngles = Vector3.zero;
		this.blocks [0, idxX].sprite.transform.localPosition = this.blocks [0, idxX].blockPos;
		this.blocks [0, idxX].sprite.transform.localScale = Vector3.one;
    }
	//コンボの初期化
	private void InitCombo ()
	{
		this.comboCount = 0;
	}
	//コンボの更新
	private void UpdateCombo ()
	{
		//もやはブロックが落下していない場合
		if (this.fallTotal == 0 && this.releaseTotal == 0 && this.swapTotal == 0)
		{
			//コンボリセット
			this.comboCount = 0;
		}
	}
	//ヒントの初期化
	private void InitHint ()
	{
		// Unscales a hint left over from before a re-init.
		if (this.hintBlockA != null)
		{
			this.hintBlockA.sprite.transform.localScale = Vector3.one;
			this.hintBlockB.sprite.transform.localScale = Vector3.one;
			this.hintBlockA = null;
			this.hintBlockB = null;
		}

		this.hintTimer = 0.0f;
	}
	//ヒントの開始
	private void UpdateHint ()
	{
		// Runs only while nothing is swapping, falling or releasing. The first idle frame tests
		// every adjacent vertical and horizontal pair of visible cells with SwapSuccess and keeps
		// one working move at random; later idle frames only animate it.
		if (this.fallTotal == 0 && this.releaseTotal == 0 && this.swapTotal == 0)
		{
			if (canSameCheckFlag)
			{
				bool flag = false;

				//縦に入れ替えたら消えるブロック確認
				for (int y = 1; y < this.blockTotalY; ++y)
				{
					for (int x = 0; x < this.blockTotalX; ++x)
					{
						if (!this.blocks [y, x].hideFlag && !this.blocks [y - 1, x].hideFlag && this.SwapSuccess (this.blocks [y, x], this.blocks [y - 1, x]))
						{
							this.hintBlockAList.Add (this.blocks [y, x]);
							this.hintBlockBList.Add (this.blocks [y - 1, x]);
							flag = true;
						}
					}
				}
				//横に入れ替えたら消えるブロック確認
				for (int y = 0; y < this.blockTotalY; ++y)
				{
					for (int x = 1; x < this.blockTotalX; ++x)
					{
						if (!this.blocks [y, x].hideFlag && !this.blocks [y, x - 1].hideFlag && this.SwapSuccess (this.blocks [y, x], this.blocks [y, x - 1]))
						{
							this.hintBlockAList.Add (this.blocks [y, x]);
							this.hintBlockBList.Add (this.blocks [y, x - 1]);
							flag = true;
						}
					}
				}

				//消えるブロックがある場合
				if (flag)
				{
					//ランダムにブロックを変更
					int num = UnityEngine.Random.Range (0, this.hintBlockAList.Count);
					hintBlockA = this.hintBlockAList [num];
					hintBlockB = this.hintBlockBList [num];

					//空にする
					this.hintBlockAList.Clear ();
					this.hintBlockBList.Clear ();
				}
				else
				{
					//結果、消えるブロックが無い場合
					for (int y = 0; y < this.blockTotalY; ++y)
					{
						for (int x = 0; x < this.blockTotalX; ++x)
						{
							// With no possible move anywhere, every block is sent into its release
							// animation.
							this.blocks [y, x].ReleaseTweenStart ();
						}
					}
				}

				//もう一度確認しないためにフラグを下す
				canSameCheckFlag = false;
			}

			if (this.hintBlockA != null)
			{
				this.hintTimer += Time.deltaTime;
				// The pulse starts after hintTime idle seconds and reuses catchCurve, which
				// UpdateSwap advanced earlier in the same frame.
				if (this.hintTimer >= this.hintTime)
				{
					//キャッチ数値算出
					float curve = Mathf.Sin (this.catchCurve);
					//ブロックを拡張
					this.hintBlockA.sprite.transform.localScale = Vector3.one * (1 + curve * 0.25f);
					this.hintBlockB.sprite.transform.localScale = Vector3.one * (1 + curve * 0.25f);
				}
			}
		}
		else
		{
			//フラグを上げてもう一度消えるブロックを探す
			canSameCheckFlag = true;
			//タイマー初期化
			this.hintTimer = 0.0f;
			//消えるブロックが存在する場合
			if (this.hintBlockA != null)
			{
				// Any activity re-arms the search and clears the current hint, so a new move is
				// chosen on the next idle frame.
				this.hintBlockA.sprite.transform.localScale = Vector3.one;
				this.hintBlockB.sprite.transform.localScale = Vector3.one;
				this.hintBlockA = null;
				this.hintBlockB = null;
			}
		}
	}
	//処理を一時停止する初期化
	private void InitStop ()
	{
		this.stopFlag = false;
	}
}
