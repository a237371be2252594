/*
 * Loads other Unity scenes behind a tk2d sprite fade and keeps one static instance across loads.
 * Load starts an async level load with activation held back and switches Update to the fade-out.
 * When alpha reaches 1, the fade-out sets sceneChangeTiming. The coroutine then lets the scene
 * activate, waits until it is done and switches Update to the fade-in. updateFunc holds the
 * per-frame step, with UpdateDummy as idle.
 */
using UnityEngine;

using System;
using System.Collections;

public class SceneManager2 : MonoBehaviour {

  public tk2dSprite					fadeSprite;
  public float						fadeTime;

  float								fadeTimer;
  Action                            updateFunc;
  public static SceneManager2       instance { get; private set; }
  string                            nextSceneName;
  AsyncOperation                    asyncOperation;
  bool                              sceneChangeTiming;

  void Start() {
	// A duplicate from a later load removes only this component; its Update may still run this frame.
	if ( instance != null ) {
	  updateFunc = UpdateDummy;
	  Destroy( this );
	  return;
	}
	instance = this;
	DontDestroyOnLoad( gameObject );
	
	updateFunc  = UpdateFadein;
	// Starting at fadeTime makes the first fade-in begin fully opaque, with alpha then falling by
	// deltaTime / fadeTime each frame.
	fadeTimer   = fadeTime;

    if ( !fadeSprite ) {
      Debug.LogError( "fadeSprite" );
    }
  }

  void Update() {
    updateFunc();
  }

  void UpdateDummy() {}

  void UpdateFadeout() {
	fadeTimer               += Time.deltaTime;
	var color				= fadeSprite.color;
	color.a					= fadeTimer / fadeTime;
	fadeSprite.color		= color;
	if ( fadeTimer < fadeTime ) {
	  return;
	}
	// Clamping leaves fadeTimer at fadeTime, so the later fade-in starts from alpha exactly 1.
	fadeTimer				= fadeTime;
	updateFunc				= UpdateDummy;
	sceneChangeTiming		= true;
  }

  void UpdateFadein() {
	fadeTimer               -= Time.deltaTime;
	var color				= fadeSprite.color;
	color.a					= fadeTimer / fadeTime;
	fadeSprite.color		= color;
	if ( fadeTimer > 0f ) {
	  return;
	}
	fadeTimer               = 0f;
	updateFunc              = UpdateDummy;
  }



	
  public void Load( string sceneName ) {
	// Calls made while a load is running are ignored until the coroutine clears nextSceneName.
	if ( !String.IsNullOrEmpty( nextSceneName ) ) {
	  return;
	}
	nextSceneName			= sceneName;
	StartCoroutine( LoadCoroutine() );
	updateFunc              = UpdateFadeout;
  }
  
  
  public IEnumerator LoadCoroutine() {
	asyncOperation						= Application.LoadLevelAsync( nextSceneName );
	asyncOperation.allowSceneActivation	= false;
  
	
	// Activation waits for the fade-out, so the new scene appears only behind a fully opaque
	// sprite.
	while ( !sceneChangeTiming ) {
	  yield return	null;
	}
	sceneChangeTiming					= false;

	asyncOperation.allowSceneActivation	= true;
	while ( !asyncOperation.isDone ) {
	  yield return	null;
	}

	nextSceneName						= null;
	updateFunc = UpdateFadein;
  }

}
