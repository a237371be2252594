/*
 * A single grid cell: each frame it moves its sprite for a swap or a fall, runs a shrink-and-spin
 * release tween that can spread to other cells by block type, and tracks plate life and hidden
 * state. Its sprite sits at a local offset from the block's own transform, and the offset is held
 * in blockPos. It talks to blockManager through shared counters and flags. Swaps raise swapTotal
 * and lower it when done, falls lower fallTotal, releases raise releaseTotal and then
 * releaseFinish, and ending a swap or fall sets judgeFlag. Start must fill the tween tables before
 * a swap or release uses them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Block : MonoBehaviour
{
	public BlockManager blockManager;

	/// <summary>
	/// Grid position; blockManager.blocks is indexed [indexY, indexX], and the Fall code treats
	/// indexY + 1 as the block above.
	/// </summary>
	[HideInInspector]public int indexX;
	[HideInInspector]public int indexY;

	/// <summary>
	/// Sprite offset from the cell; UpdateMove writes it to the sprite every frame, so zero means
	/// the sprite rests on its own cell.
	/// </summary>
	[HideInInspector]public Vector3 blockPos = Vector3.zero;	//ブロックの座標
	static Vector3 pos; //汎用ポジション
	
	//ブロックのステータス
	public enum Status
	{
		Wait,
		Swap,	//ブロック動かす
		Fall,	//落ちる
	}
	public Status status = Status.Wait;
	
	
	public AudioSource fallFinishSound;
	[HideInInspector]public bool swapSuccess;	//入れ替え成功か
	/// <summary>
	/// Counts up during a swap; the swap ends at swapTime + 0.1 on success and at swapTime * 2 on
	/// failure.
	/// </summary>
	[HideInInspector]public float swapTimer = 0f;	//ブロック入れ替え
	public float swapTime = 0.5f;	//ブロック入れ替え時間
	[HideInInspector]public Block swapBlock;

	/// <summary>
	/// Vertical speed while falling; gravity is negative, so this grows downward until landing
	/// resets it to zero.
	/// </summary>
	float posMoveY;	//y方向の速度
	public float gravity = -6f;	//ブロックの落ちる加速度
	
	Hashtable tweenSwapTable = new Hashtable();	//スワップアニメ用のテーブル


	//解除アニメ用
	public static int lineReleaseBlockProbability = 0;
	/// <summary>
	/// Each probability N is a 1-in-N roll in TypeRandom; zero turns that type off.
	/// </summary>
	public static int sameColorReleaseBlockProbability;
	public static int bombBlockProbability;
	public static int addTimeBlockProbability;
	public static float addTimeBlockBonus;
	public AudioSource releaseSound;
	public static bool muteFlag;
	/// <summary>
	/// Set before a release spreads to other cells, so ReleaseTweenStart never handles one block
	/// twice and the spread ends.
	/// </summary>
	[HideInInspector]public bool releaseFlag;
	public TimeGauge timeGauge; 	//ゲージ用
	[HideInInspector]public bool xReleaseFlag;	//xの解除フラグ
	
	public enum Type
	{
		Normal,		//通常
		LineRelease,	//縦横解除
		SameColorRelease,	//同色解除
		AddTime,	//時間回復
		Bomb,		//ボム
		ClearBlock,	//消すべきブロック
		Total,
	}
	
	public Type type = Type.Normal;
	
	public tk2dSprite sprite;
	public List<string> spriteNames;
	public List<string> spriteNamesLineRelease;
	public List<string> spriteNamesSameColorRelease;
	public List<string> spriteNamesBomb;
	public List<string> spriteNamesAddTime;
	public List<string> spriteNamesClearBlock;
	
	public int blockColor;
	
	[HideInInspector]public Type changeType;	//変化させるタイプ
	
	public ParticleSystem particle;
	public ParticleSystem bonusParticle;
	public List<Material> particleMaterials;	//パーティクルのマテリアル
	
	//板ブロック
	public tk2dSprite plateSprite;
	public ParticleSystem plateExplosion;
	/// <summary>
	/// Plate hit points; AddPlateLife and SetPlateLife keep it at zero or above and pick a colour
	/// for values 0 to 5.
	/// </summary>
	int plateLife = 0;
	
	//隠しブロック
	public tk2dSprite hideSprite;
	public bool hideFlag { get; private set; }
	
	/// <summary>
	/// InitRelease fills the tween tables that SwapStart and ReleaseTweenStart later edit, so these
	/// calls must run before either one.
	/// </summary>
	void Start ()
	{
		InitMove ();
		InitRelease ();
		InitPlate();
		InitHide();
	}
	
	void Update ()
	{
		UpdateMove ();
		UpdateParticle ();
	}
	
	void InitMove ()
	{	//ブロックの移動初期設定
		// Target is local (0,0), the cell's own spot; SwapStart first moves the sprite onto the
		// partner block, so this tween slides it home.
		tweenSwapTable.Add ("x", 0);	//右に動く
		tweenSwapTable.Add ("y", 0);	//上に動く
		tweenSwapTable.Add ("time", swapTime);	//移動時間
		tweenSwapTable.Add ("islocal", true);
		tweenSwapTable.Add ("easetype", iTween.EaseType.easeInOutCubic);	//easetype
	}
	
	void UpdateMove ()
	{	//ブロック移動
		switch (status) {
			case Status.Swap:
				swapTimer += Time.smoothDeltaTime;
				
				// On success iTween moves the sprite, so blockPos only copies its position;
				// otherwise the write at the end of UpdateMove would fight the tween.
				if (swapSuccess) {
					blockPos = sprite.transform.localPosition;

					if (swapTimer >= swapTime + 0.1f) {
						status = Status.Wait;
						
						swapTimer = 0f;
						blockPos = Vector3.zero;
						// Matches the swapTotal++ in SwapStart and asks the manager to judge the
						// board again.
						blockManager.judgeFlag = true;
						blockManager.swapTotal--;
						sprite.transform.localScale = Vector3.one;
						sprite.transform.localEulerAngles = Vector3.zero;
						sprite.transform.localPosition = blockPos;
				
						//クリアブロックのとき
						if(indexY == blockManager.blockTotalY - 1 && type == Type.ClearBlock){
							// A ClearBlock that ends its swap in row blockTotalY - 1 starts to
							// shrink away.
							ClearBlockTweenStart();
						}
					}
				} else {
					// A failed swap goes out and back: sin climbs to 1 at swapTimer = swapTime and
					// falls to 0 at swapTime * 2. With swapTime 0.5 the sprite reaches the partner
					// at 0.5 s and is home at 1.0 s.
					float swapVar = Mathf.Sin (swapTimer * Mathf.PI / (swapTime * 2));

					blockPos.x = (swapBlock.transform.localPosition.x - transform.localPosition.x) * swapVar;
					blockPos.y = (swapBlock.transform.localPosition.y - transform.localPosition.y) * swapVar;
					
					if (swapTimer >= swapTime * 2) {
						status = Status.Wait;
						
						swapTimer = 0f;
						blockPos = Vector3.zero;
						blockManager.judgeFlag = true;
						blockManager.swapTotal--;
						sprite.transform.localScale = Vector3.one;
						sprite.transform.localEulerAngles = Vector3.zero;
						sprite.transform.localPosition = blockPos;
					}
				}

				break;
			
			case Status.Fall:
				//落ちていく
				posMoveY += gravity * Time.smoothDeltaTime;
				// Euler step; with gravity -6, after one second posMoveY is about -6 and the
				// offset drops about 6 units per second.
				blockPos.y += posMoveY * Time.smoothDeltaTime;

				//一つ上のブロックが自分の下まで来てたら追いつく
				if (indexY < blockManager.blockTotalY - 1
					&& blockManager.blocks [indexY + 1, indexX].blockPos.y > blockPos.y) {
					// Pulls this offset up to the block at indexY + 1 whenever that one is higher.
					blockPos.y = blockManager.blocks [indexY + 1, indexX].blockPos.y;
				}
				
				sprite.transform.localScale = Vector3.one;
				sprite.transform.localEulerAngles = Vector3.zero;
				sprite.transform.localPosition = blockPos;
				
				//一番下まで行ったら
				if (blockPos.y <= 0) {
					// Landing snaps the offset to exactly zero and clears the speed, so the next
					// fall starts from rest.
					posMoveY = 0f;
					blockPos.y = 0f;
					blockManager.judgeFlag = true;
					blockManager.fallTotal--;
					status = Status.Wait;

					if(!muteFlag){
						fallFinishSound.PlayDelayed(0.1f);
					}

					//クリアブロックのとき
					if(indexY == blockManager.blockTotalY - 1 && type == Type.ClearBlock){
						ClearBlockTweenStart();
					}
				}
				
				break;
		}

		// Runs in every state, Wait included, so blockPos always decides where the sprite is
		// drawn.
		sprite.transform.localPosition = blockPos;
	}
	
	/// <summary>
	/// The sprite starts over the partner block; on success iTween carries it back to its cell, and
	/// on failure UpdateMove sets its path from the next frame.
	/// </summary>
	public void SwapStart (Block swapBlock, bool swapSuccess)
	{	//ブロック入れ替え
		status = Status.Swap;
		this.swapSuccess = swapSuccess;
		this.swapBlock = swapBlock;
		sprite.transform.localPosition = swapBlock.transform.localPosition - transform.localPosition;
		
		// Lowered again by UpdateMove when the swap ends.
		blockManager.swapTotal++;

		if (swapSuccess) {
			iTween.MoveTo (sprite.gameObject, tweenSwapTable); //アニメを使ってワープ
		}
	}
	
	//解除アニメ用
	Hashtable tweenScaletable = new Hashtable();
	Hashtable tweenRotatetable = new Hashtable();
	
	void InitRelease ()
	{
		tweenScaletable.Add ("x", 0.5f);
		tweenScaletable.Add ("y", 0.5f);
		tweenScaletable.Add ("islocal", true);
		tweenScaletable.Add ("easetype", iTween.EaseType.easeInOutCubic);
		tweenScaletable.Add ("oncomplete", "ReleaseTweenEnd");
		tweenScaletable.Add ("oncompletetarget", gameObject);
		
		// The rotation target is chosen again on each release.
		tweenRotatetable.Add ("z", Random.Range (-180, 180));
		tweenRotatetable.Add ("easetype", iTween.EaseType.easeInOutCubic);
		tweenRotatetable.Add ("islocal", true);
	}
	
	/// <summary>
	/// Starts this block's release and spreads it by type. Hidden and ClearBlock blocks never
	/// release, and a block already released returns at once. Because of that, the loops below can
	/// call this block too, and a special block reached by a spread adds its own spread.
	/// </summary>
	public void ReleaseTweenStart ()
	{	//解除アニメ開始
		if(releaseFlag || hideFlag || type == Type.ClearBlock){
			return;
		}

		releaseFlag = true;
		blockManager.releaseFlag = true;
		blockManager.releaseTotal++;
		
		// Hashtable.Add throws on a duplicate key, so the old "time" is removed before a new one
		// is added.
		tweenScaletable.Remove ("time");
		tweenScaletable.Add ("time", blockManager.blockReleaseTime);
		iTween.ScaleTo (sprite.gameObject, tweenScaletable);
		
		tweenRotatetable.Remove ("z");
		tweenRotatetable.Remove ("time");
		tweenRotatetable.Add ("z", Random.Range (-180, 180));
		tweenRotatetable.Add ("time", blockManager.blockReleaseTime);
		iTween.RotateTo (sprite.gameObject, tweenRotatetable);
		
		//アイテムブロックのとき
		switch(type){
			case Type.LineRelease:
				// The whole row indexY, then the whole column indexX.
				for(int x = 0; x < blockManager.blockTotalX; x++){
					blockManager.blocks[indexY, x].ReleaseTweenStart();
				}
				
				for(int y = 0; y < blockManager.blockTotalY; y++){
					blockManager.blocks[y, indexX].ReleaseTweenStart();
				}
				
				break;
			
			case Type.SameColorRelease:
				// Every block on the grid whose blockColor equals this block's colour.
				for(int y = 0; y < blockManager.blockTotalY; y++){
					for(int x = 0; x < blockManager.blockTotalX; x++){
						if(blockManager.blocks[y, x].blockColor == blockColor){
							blockManager.blocks[y, x].ReleaseTweenStart();
						}
					}
				}
				
				break;
			
			case Type.Bomb:
				// The 3×3 area around the block, cut at the grid edges; a corner bomb reaches only
				// 4 cells.
				for(int y = indexY - 1; y <= indexY + 1; y++){
					if(y < 0 || y >= blockManager.blockTotalY){
						continue;
					}
					
					for(int x = indexX - 1; x <= indexX + 1; x++){
						if(x < 0 || x >= blockManager.blockTotalX){
							continue;
						}
						
						blockManager.blocks[y, x].ReleaseTweenStart();
					}
				}
				
				break;
		}
	}
	
	/// <summary>
	/// iTween calls this by name through "oncomplete" when a release or type-change tween ends. It
	/// counts the release as done and takes one point from the plate.
	/// </summary>
	void ReleaseTweenEnd ()
	{	//解除アニメ終了時に呼ばれる
		blockManager.releaseFinish++;
		particle.Play();
		AddPlateLife(-1);
		
		//時間回復ブロックのとき
		if(type == Type.AddTime){
			timeGauge.AddTime(addTimeBlockBonus);
		}

		if (!muteFlag) {
			// The pitch rises with comboCount: 0 gives 0.7, 1 gives 0.9, and 3 or more is held at
			// 1.3.
			releaseSound.pitch = 0.7f + 0.2f * blockManager.comboCount;
			if (releaseSound.pitch > 1.3f) {
				releaseSound.pitch = 1.3f;
			}
			releaseSound.PlayDelayed(0.1f);
		}
	}

	//消すべきアニメ
	public void ClearBlockTweenStart()
	{
		Hashtable tweenScaletable = new Hashtable();
		// Multiplying by 0f makes the target scale zero, so the block shrinks out of sight.
		tweenScaletable.Add ("x", blockManager.blockBase.sprite.transform.localScale.x * 0f);
		tweenScaletable.Add ("y", blockManager.blockBase.sprite.transform.localScale.y * 0f);
		tweenScaletable.Add ("time", 1.0f);
		tweenScaletable.Add ("islocal", true);
		tweenScaletable.Add ("easetype", iTween.EaseType.easeInBack);
		tweenScaletable.Add ("oncomplete", "ClearBlockTweenEnd");
		tweenScaletable.Add ("oncompletetarget", gameObject);

		iTween.ScaleTo (sprite.gameObject, tweenScaletable);
	}

	public void ClearBlockTweenEnd()
	{	//消えきったら詰める
		// Colours 0, 1 and 2 lower the A, B and C counters; any other colour lowers none, and the
		// cell is still handed to BlockReleaseAndCreate.
		switch(blockColor){
		case 0:
			blockManager.clearBlockATotal--;
			break;

		case 1:
			blockManager.clearBlockBTotal--;
			break;

		case 2:
			blockManager.clearBlockCTotal--;
			break;
		}

		blockManager.BlockReleaseAndCreate(indexX, indexY);
	}

	//ブロックの種類を変える
	public void ChangeBlockColor (int color)
	{
		// blockColor indexes the sprite-name list for the current type, so it must be below that
		// list's Count; only the ClearBlock case checks this.
		blockColor = color;
		
		switch (type) {
			case Type.LineRelease:
				sprite.SetSprite (spriteNamesLineRelease [blockColor]);
			break;
			
			case Type.SameColorRelease:
				sprite.SetSprite (spriteNamesSameColorRelease [blockColor]);
			break;
			
			case Type.Bomb:
				sprite.SetSprite (spriteNamesBomb [blockColor]);
			break;
			
			case Type.AddTime:
				sprite.SetSprite (spriteNamesAddTime [blockColor]);
			break;
			
			case Type.ClearBlock:
				if(color < spriteNamesClearBlock.Count){
					sprite.SetSprite (spriteNamesClearBlock [blockColor]);
				}
			break;
			
			default:
				sprite.SetSprite (spriteNames [blockColor]);
			break;
		}
	}
	
	//ブロックのタイプを指定する
	public void SetType (Type type)
	{	
		this.type = type;
		// Runs ChangeBlockColor again so the sprite switches to the new type's list with the same
		// colour.
		ChangeBlockColor (blockColor);

		if (type == Type.Normal || type == Type.ClearBlock) {
			bonusParticle.Stop ();
		} else {
			bonusParticle.Play ();
		}
	}
	
	//タイプをランダムで決める
	public void TypeRandom ()
	{
		// The rolls run in order and a later hit overwrites an earlier one. If both Bomb and
		// SameColorRelease hit, the block ends as SameColorRelease.
		SetType (Type.Normal);
		
		if(addTimeBlockProbability != 0 && Random.Range (0, addTimeBlockProbability) == 0){
			SetType (Type.AddTime);
		}
		
		if(bombBlockProbability != 0 && Random.Range (0, bombBlockProbability) == 0){
			SetType (Type.Bomb);
		}
		
		if(lineReleaseBlockProbability != 0 && Random.Range (0, lineReleaseBlockProbability) == 0){
			SetType (Type.LineRelease);
		}

		if(sameColorReleaseBlockProbability != 0 && Random.Range (0, sameColorReleaseBlockProbability) == 0){
			SetType (Type.SameColorRelease);
		}
	}
	
	public void TypeChangeTweenStart (Type changeType)
	{	//ブロック解除時に、指定のタイプに変える
		// This uses the same counters as a release and ends in ReleaseTweenEnd. It doesn't spread,
		// and it doesn't check releaseFlag or hideFlag first. ScaleFrom grows the sprite from 1.5×
		// the base scale back to its current scale.
		this.changeType = changeType;
		
		//解除アニメのスタートとかぶるのでそれに合わせる
		releaseFlag = true;
		blockManager.releaseFlag = true;
		blockManager.releaseTotal++;
		
		Hashtable tweenScaletable = new Hashtable();
		tweenScaletable.Add ("x", blockManager.blockBase.sprite.transform.localScale.x * 1.5f);
		tweenScaletable.Add ("y", blockManager.blockBase.sprite.transform.localScale.y * 1.5f);
		tweenScaletable.Add ("time", blockManager.blockReleaseTime);
		tweenScaletable.Add ("islocal", true);
		tweenScaletable.Add ("easetype", iTween.EaseType.easeInOutCubic);
		tweenScaletable.Add ("oncomplete", "ReleaseTweenEnd");
		tweenScaletable.Add ("oncompletetarget", gameObject);
		
		iTween.ScaleFrom (sprite.gameObject, tweenScaletable);
	}
	
	void UpdateParticle ()
	{	//パーティクルの色を設定
		// Materials change only while the release particles are stopped, so a burst keeps its
		// colour while it plays; blockColor must index particleMaterials.
		if (particle.isStopped) {
			particle.renderer.material = particleMaterials [blockColor];
			bonusParticle.renderer.material = particleMaterials [blockColor];
		}
	}
	
	//板ブロック
	void InitPlate ()
	{	//板ブロックの初期化
		// Hides the plate sprite when the block starts with no plate life.
		if(plateLife <= 0 && plateSprite != null && plateSprite.gameObject.activeSelf){
			plateSprite.gameObject.SetActive(false);
		}
	}
	
	public void AddPlateLife (int point)
	{	//板ブロックの体力の増減
		if(plateSprite == null){
			return;
		}
		
		// plateTotal drops and the explosion plays only when life goes from positive to zero. Life
		// above 5 keeps the last colour. For example, life 2 with point -1 becomes 1 and turns
		// grey.
		if(plateLife > 0){
			plateLife += point;
			
			//なくなっていたら表示をオフ
			if(plateLife <= 0){
				blockManager.plateTotal--;
				if(plateSprite.gameObject.activeSelf){
					plateSprite.gameObject.SetActive(false);
					plateExplosion.Play();
				}
			}
		} else {
			plateLife += point;
			
			if(plateLife > 0 && plateSprite.gameObject.activeSelf == false){
				plateSprite.gameObject.SetActive(true);
			}
		}
		
		if(plateLife < 0){
			plateLife = 0;
		}
		
		switch(plateLife){
			case 0:
				plateSprite.color = new Color(1f, 1f, 1f, 0f);
			break;
			
			case 1:
				plateSprite.color = new Color(0.8f, 0.8f, 0.8f, 1f);
			break;
			
			case 2:
				plateSprite.color = new Color(0.8f, 0.8f, 0f, 1f);
			break;
			
			case 3:
				plateSprite.color = new Color(0f, 0.6f, 0f, 1f);
			break;
			
			case 4:
				plateSprite.color = new Color(0f, 0f, 0.9f, 1f);
			break;
			
			case 5:
				plateSprite.color = new Color(0.8f, 0f, 0f, 1f);
			break;
		}
	}
	
	public void SetPlateLife (int point)
	{	//板ブロックの体力をセット
		if(plateSprite == null){
			return;
		}
		
		if(plateLife > 0){
			// Unlike AddPlateLife, setting life to zero doesn't lower plateTotal or play the
			// explosion.
			plateLife = point;
			
			//なくなっていたら表示をオフ
			if(plateLife <= 0 && plateSprite.gameObject.activeSelf){
				plateSprite.gameObject.SetActive(false);
			}
		} else {
			plateLife = point;
			
			if(plateLife > 0 && plateSprite.gameObject.activeSelf == false){
				plateSprite.gameObject.SetActive(true);
			}
		}
		
		if(plateLife < 0){
			plateLife = 0;
		}
		
		switch(plateLife){
			case 0:
				plateSprite.color = new Color(1f, 1f, 1f, 0f);
			break;
			
			case 1:
				plateSprite.color = new Color(0.8f, 0.8f, 0.8f, 1f);
			break;
			
			case 2:
				plateSprite.color = new Color(0.8f, 0.8f, 0f, 1f);
			break;
			
			case 3:
				plateSprite.color = new Color(0f, 0.6f, 0f, 1f);
			break;
			
			case 4:
				plateSprite.color = new Color(0f, 0f, 0.9f, 1f);
			break;
			
			case 5:
				plateSprite.color = new Color(0.8f, 0f, 0f, 1f);
			break;
		}
	}
	
	//隠しブロック
	void InitHide ()
	{	//隠しブロックの初期化
		// Turns off the cover sprite on a block that starts unhidden.
		if(hideFlag == false && hideSprite.gameObject.activeSelf){
			hideSprite.gameObject.SetActive(false);
		}
	}
	
	public void SetHideFlag (bool flag)
	{	//フラグをセットする
		// While true, ReleaseTweenStart ignores this block, so no spread can remove it.
		hideFlag = flag;
		
		if(hideFlag){
			if(hideSprite.gameObject.activeSelf == false){
				hideSprite.gameObject.SetActive(true);
			}
		} else {
			if(hideSprite.gameObject.activeSelf){
				hideSprite.gameObject.SetActive(false);
			}
		}
	}
}
