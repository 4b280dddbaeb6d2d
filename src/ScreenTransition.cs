/*
 * Plays full-screen transitions driven by a TransitionPreset. Set loads the preset's textures. Run
 * and Update then move currentTime through 0 to 1, at a rate taken from the speed curve and in the
 * current direction, and feed the preset's curves into the material's shader properties. OnGUI
 * draws the transition texture over the screen while the transition runs. At the end of the
 * preset's direction, OnGUI also scrolls a sprite across the bottom of the screen. Reset, ResetTo,
 * Reinit and Reverse reposition currentTime and direction.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Events;
using ExtensionMethods;

public class ScreenTransition : MonoBehaviour
{
    [SerializeField]private Material placeHolderMat;
    private TransitionPreset animP;
    private Texture2D placeHolder;
    /// <summary>
    /// This is the position along the preset's curves, normally 0 to 1. UpdatePreset can push it
    /// slightly outside that range.
    /// </summary>
    float currentTime = 0f;
    bool isRunning = false;
    public SpriteRenderer onTopRenderer;
    float speed = 0f;
    float screenRatio = 0f;
    /// <summary>
    /// 1 plays the transition forward and -1 plays it backward.
    /// </summary>
    int direction = 1;
    public bool IsRunning
    {
        get { return isRunning; }
    }
    
    public TransitionPreset Preset
    {
        get { return animP; }
    }
    
    public float Speed
    {
        get { return speed; }
        set { speed = value; }
    }
    
    /// <summary>
    /// Running requires a preset, given earlier through Set.
    /// </summary>
    public bool Run()
    { 

        if(animP != null)
        {
            isRunning = true;
            return true;
        }
        else
        {
            Debug.LogWarning("Trying to start a transition that does not exists ...");
            return false;
        }
    }

    public bool Stop()
    {
        isRunning = false;
        return true;
    }
    
    public void Set(TransitionPreset preset)
    {
        SetReplacementTexture(preset.replacementTexture);
        SetTransitionTexture(preset.transitionTexture);
        animP = preset;
    }

    /// <summary>
    /// Unscaled time keeps the transition moving while Time.timeScale is 0.
    /// </summary>
    void Update()
    {
        if(isRunning)
        {
            UpdatePreset(Time.unscaledDeltaTime);
        }
    }
    /// <summary>
    /// This stops the transition and returns to the start of the current direction: 0 going forward
    /// and 1 going backward. It applies the curves at that point, so a preset must already be set.
    /// </summary>
    public void Reset()
    {
        Stop();
        screenRatio = 0f;
        if (direction == 1)
            currentTime = 0f;
        else currentTime = 1f;
        SetPresetAt(currentTime);
        if(placeHolder != null && placeHolderMat != null)
        Graphics.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), placeHolder, placeHolderMat);
    }
    /// <summary>
    /// Times below 0.5 play forward from 0; other times play backward from 1. For example, 0.7
    /// gives direction -1 at time 1. The material is not updated here.
    /// </summary>
    public void ResetTo(float time = 0f)
    {
        if(time < 0.5f)
        {
            direction = 1;
            currentTime = 0f;
        }
        else
        {
            direction = -1;
            currentTime = 1f;
        }
        Stop();
        screenRatio = 0f;
    }
    public void Reinit(int direction, float startPosition)
    {
        this.direction = direction;
        this.currentTime = startPosition;
        screenRatio = 0f;
    }
    public bool IsOver
    {
        // This becomes true only once UpdatePreset's clamp to -0.001..1.001 lets time leave 0..1,
        // for example at 1.001.
        get { return (currentTime > 1f || currentTime < 0f) && isRunning; }
        
    }
    /// <summary>
    /// Clamping back into 0..1 makes IsOver false again, so the transition can continue the other
    /// way.
    /// </summary>
    public void Reverse()
    {
        direction *= -1;
        if (currentTime > 1f)
            currentTime = 1f;
        else if (currentTime < 0f)
            currentTime = 0f;
    }
    void Start ()
    {
        direction = 1;
        currentTime = 0f;
    }
    void OnGUI()
    {
        // Drawing happens only on repaint events and only while the transition runs.
        if ( Event.current.type.Equals(EventType.Repaint) && isRunning)
        {
             int screenWidth = Screen.width;
             int screenHeight = Screen.height;
            if(placeHolder != null && placeHolderMat != null)
            {
                Graphics.DrawTexture(new Rect(0f, 0f, screenWidth, screenHeight), placeHolder, placeHolderMat);
            }
             if (onTopRenderer !=null && ShouldAddImageOnTop())
             {
                  int imageWidth, imageHeight;
                  // In portrait, the image is half the screen width. In landscape, it is half the
                  // screen height, with the other side set by the sprite's aspect ratio. For
                  // example, on a 1920x1080 screen with a 200x100 sprite: height 540, ratio 2,
                  // width 1080.
                  if(screenWidth < screenHeight)
                  {
                      float spriteratio = onTopRenderer.sprite.rect.height/ onTopRenderer.sprite.rect.width;
                      imageWidth = screenWidth/2;
                      imageHeight = (int)(imageWidth*spriteratio);
                  }
                  
                  else {
                      float spriteratio = onTopRenderer.sprite.rect.width/ onTopRenderer.sprite.rect.height;

                      imageHeight = screenHeight/2;
                      imageWidth = (int)(imageHeight*spriteratio);
                  }
                 
                 // The image moves left at speed screen widths per second, starting half its width
                 // past the right edge. Once it is more than its own width off the left side, it
                 // wraps back to the right.
                 screenRatio += speed*Time.unscaledDeltaTime;
                 float posX = screenWidth - screenWidth*screenRatio + imageWidth/2;
                 if(posX<-imageWidth)
                 {
                     screenRatio = 0f;
                     posX = screenWidth+imageWidth/2;   
                 }
                  
                  
                 Graphics.DrawTexture(new Rect(posX, screenHeight - imageHeight, imageWidth, imageHeight), onTopRenderer.sprite.AsTexture(), onTopRenderer.material);
             }
        }
    }
    /// <summary>
    /// The image shows only at the end of the transition in the preset's direction: time 1 for a
    /// forward preset and time 0 for a reversed one.
    /// </summary>
    bool ShouldAddImageOnTop()
    {
        if(currentTime >= 1f && !animP.reversed)
        {
            return true;
        }
         if(currentTime <= 0f && animP.reversed)
        {
            return true;
        }
        return false;
    }
    void UpdateProperties(float threshold, float opacity = 1, float noise = 0, float rotation = 0,
                                  float scale = 1, bool reversed = false, bool uvDisplacement = false)
    {
        // The curve values are mapped into shader ranges. For example, a threshold of 0.5 becomes
        // 0.5 in -1..2, and noise 1 becomes 30. Rotation is in degrees, wrapped modulo 360 and
        // converted to radians.
        threshold = Remap(threshold, -1, 2);
        opacity = Mathf.Clamp01(opacity);
        noise = Remap(noise, 0, 30);
        scale = Mathf.Clamp(scale, 0, 2);
        rotation = Mathf.Deg2Rad * (rotation % 360);
        
        placeHolderMat.SetFloat("_Threshold", threshold);
        placeHolderMat.SetFloat("_Fade", opacity);
        placeHolderMat.SetFloat("_Noise", noise);
        placeHolderMat.SetFloat("_Scale", scale);
        placeHolderMat.SetFloat("_Rotate", rotation);
        placeHolderMat.SetFloat("_Reversed", reversed ? 1f : 0f);
        placeHolderMat.SetFloat("_Displacement", uvDisplacement ? 1f : 0f);
    }
     void SetTransitionTexture(Texture2D texture)
    {
        placeHolder = texture;
    }
     void SetReplacementTexture(Texture2D texture)
    {
        placeHolderMat.SetTexture("_ReplacementTex", texture);
    }
     /// <summary>
     /// The input is clamped to 0..1 and then mapped linearly. For example, 0.25 in 0..30 gives
     /// 7.5.
     /// </summary>
     float Remap (float value, float min, float max)
    {
        value = Mathf.Clamp01 (value);
         float delta = max - min;
         return min + delta * value;
    }
     void UpdatePreset(float deltaTime)
    {
        //on update le temps en fonction du temps delta
        currentTime = currentTime + animP.speed.Evaluate(currentTime)*deltaTime*direction;
        
        // The speed curve gives the rate at the current time. For example, a rate of 2 with a dt
        // of 0.1 backward moves time by -0.2. Clamping keeps an overshoot small but still past
        // 0..1, so IsOver can detect the end.
        currentTime = Mathf.Clamp(currentTime, -0.001f, 1.001f);
        //on evalue les courbes a certains timestamps..
        UpdateProperties(animP.threshold.Evaluate(currentTime), animP.opacity.Evaluate(currentTime),
                                 animP.noise.Evaluate(currentTime), animP.rotation.Evaluate(currentTime),
                                 animP.scale.Evaluate(currentTime), animP.reversed, animP.uvDisplacement);
    }
     /// <summary>
     /// This applies the curves at a fixed time without advancing, as used by Reset.
     /// </summary>
     void SetPresetAt(float time)
    {
        //on evalue les courbes a certains timestamps..
        UpdateProperties(animP.threshold.Evaluate(time), animP.opacity.Evaluate(time), animP.noise.Evaluate(time),
                                 animP.rotation.Evaluate(time), animP.scale.Evaluate(time), animP.reversed, animP.uvDisplacement);
    }
	
}
