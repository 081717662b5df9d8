/*
 * Gives sound and visual feedback for eight clickable images, one public Play method per image.
 * Images 1, 4, 6 and 7 hide, spawn a tinted particle burst at their position and come back after
 * two seconds through ReturnImage. Image 3 spawns particles but stays visible; instead its button
 * is disabled for three seconds through BlockButton. Images 2 and 8 get a random bright colour and
 * image 5 turns a little. Coroutines run on this MonoBehaviour, so deactivating it stops any
 * pending restore.
 */
using DalnoRa.Core;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ParticlePlay : MonoBehaviour
{
    [Header("---- Image 1 ----")]
    public ParticleSystem ParticleImage1;
    public GameObject Image1;
    public GameObject ImageAudio1;
    public Color ParticleColor1;

    [Header("---- Image 2 ----")]
    public GameObject Image2;

    [Header("---- Image 3 ----")]
    public ParticleSystem ParticleImage3;
    public GameObject Image3;
    public GameObject ImageAudio3;
    public Color ParticleColor3;

    [Header("---- Image 4 ----")]
    public ParticleSystem ParticleImage4;
    public GameObject Image4;
    public GameObject ImageAudio4;
    public Color ParticleColor4;

    [Header("---- Image 5 ----")]
    public GameObject Image5;

    [Header("---- Image 6 ----")]
    public ParticleSystem ParticleImage6;
    public GameObject Image6;
    public GameObject ImageAudio6;
    public Color ParticleColor6;

    [Header("---- Image 7 ----")]
    public ParticleSystem ParticleImage7;
    public GameObject Image7;
    public GameObject ImageAudio7;
    public Color ParticleColor7;

    [Header("---- Image 8 ----")]
    public GameObject Image8;

    public void Play()
    {
        AudioSource AudioP1 = ImageAudio1.GetComponent<AudioSource>();
        AudioP1.Play();

        Image1.SetActive(false);

        // The particle system is cloned from the assigned asset, so setting startColor below
        // changes only this clone. The main module is a proxy struct, and assigning through the
        // local copy still reaches the system.
        ParticleSystem Particle1 = Instantiate(ParticleImage1, Image1.transform.position, Quaternion.identity);
        var mainModule = Particle1.main;
        mainModule.startColor = ParticleColor1;
        Particle1.Play();

        // The clone is removed after 10 seconds. Play4 uses 3 seconds and Play7 uses 5 seconds, so
        // the particles can still be running after the image reappears at 2 seconds.
        Destroy(Particle1.gameObject, 10);
        StartCoroutine(ReturnImage(Image1));
    }

    public void Play2()
    {
        Image image2 = Image2.GetComponent<Image>(); // Cache the Image component
        // The arguments allow any hue, fix saturation at 1 and keep brightness between 0.5 and 1,
        // so the colour is always vivid and never dark.
        image2.color = Random.ColorHSV(0f, 1f, 1f, 1f, 0.5f, 1f);
        AudioSource AudioP2 = Image2.GetComponent<AudioSource>();
        AudioP2.Play();
    }

    public void Play3()
    {
        AudioSource AudioP3 = ImageAudio3.GetComponent<AudioSource>();
        AudioP3.Play();

        ParticleSystem Particle3 = Instantiate(ParticleImage3, Image3.transform.position, Quaternion.identity);
        var mainModule = Particle3.main;
        mainModule.startColor = ParticleColor3;
        Particle3.Play();

        Destroy(Particle3.gameObject, 5);

        // ImageAudio3 must carry a Button component. Disabling it blocks repeat clicks until
        // BlockButton turns it back on.
        Button ButtonAudio = ImageAudio3.GetComponent<Button>();
        ButtonAudio.interactable = false;

        StartCoroutine(BlockButton(ImageAudio3));
    }

    public void Play4()
    {
        AudioSource AudioP4 = ImageAudio4.GetComponent<AudioSource>();
        AudioP4.Play();
        
        Image4.SetActive(false);

        ParticleSystem Particle4 = Instantiate(ParticleImage4, Image4.transform.position, Quaternion.identity);
        var mainModule = Particle4.main;
        mainModule.startColor = ParticleColor4;
        Particle4.Play();

        Destroy(Particle4.gameObject, 3);

        StartCoroutine(ReturnImage(Image4));
    }

    public void Play5()
    {
        // This is a single turn per call, scaled by the current frame time. At 60 fps, deltaTime
        // is about 0.0167, so each click turns the image about 16.7 degrees; faster frame rates
        // give smaller turns.
        Image5.transform.Rotate(new Vector3(0, 0, Time.deltaTime * 1000));
        AudioSource AudioP5 = Image5.GetComponent<AudioSource>();
        AudioP5.Play();
    }

    public void Play6()
    {
        AudioSource AudioP6 = ImageAudio6.GetComponent<AudioSource>();
        AudioP6.Play();
        
        Image6.SetActive(false);

        ParticleSystem Particle6 = Instantiate(ParticleImage6, Image6.transform.position, Quaternion.identity);
        var mainModule = Particle6.main;
        mainModule.startColor = ParticleColor6;
        Particle6.Play();

        Destroy(Particle6.gameObject, 10);

        StartCoroutine(ReturnImage(Image6));
    }

    public void Play7()
    {
        AudioSource AudioP7 = ImageAudio7.GetComponent<AudioSource>();
        AudioP7.Play();

        Image7.SetActive(false);

        ParticleSystem Particle7 = Instantiate(ParticleImage7, Image7.transform.position, Quaternion.identity);
        var mainModule = Particle7.main;
        mainModule.startColor = ParticleColor7;
        Particle7.Play();

        Destroy(Particle7.gameObject, 5);

        StartCoroutine(ReturnImage(Image7));
    }

    public void Play8()
    {
        Image image8 = Image8.GetComponent<Image>();
        image8.color = Random.ColorHSV(0f, 1f, 1f, 1f, 0.5f, 1f);
        AudioSource AudioP8 = Image8.GetComponent<AudioSource>();
        AudioP8.Play();
    }

    #region == RETURN ==

    IEnumerator ReturnImage(GameObject image)
    {
        // WaitForSeconds counts scaled time, so with Time.timeScale at 0 the image stays hidden.
        yield return new WaitForSeconds(2);
        image.SetActive(true);
    }

    IEnumerator BlockButton(GameObject image)
    {
        yield return new WaitForSeconds(3);
        Button ButtonAudio = image.GetComponent<Button>();
        ButtonAudio.interactable = true;
    }

    #endregion
}
