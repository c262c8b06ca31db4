/*
 * Holds tunable settings for the connect-the-dots microgame and fills them from a configuration
 * tree. Each public field starts with a default. Serialize first lets the base class read its own
 * settings, then overwrites only the fields whose tags appear among the node's direct children.
 * Tags are matched without regard to case, and unrecognized tags are skipped.
 */
using UnityEngine;
using System;

public class MgConnectTheDotsConfiguration : MicrogameConfiguration {

	/// <summary>
	/// Horizontal min/max pair read from CenterOffsetMinX and CenterOffsetMaxX; Serialize stores
	/// each value as read, with no check that min stays at or below max.
	/// </summary>
	public int mCenterOffsetMinX = 60;
	public int mCenterOffsetMaxX = 150;
	
	/// <summary>
	/// Vertical pair, read the same way as the horizontal one.
	/// </summary>
	public int mCenterOffsetMinY = 60;
	public int mCenterOffsetMaxY = 90;

	/// <summary>
	/// One size per axis, read as floats and each defaulting to 1.
	/// </summary>
	public float mDotSizeX = 1.0f;
	public float mDotSizeY = 1.0f;
	public float mDotSizeZ = 1.0f;

    /// <summary>
    /// Trail color channels are split across the class: blue defaults to 0 here, while red and
    /// green further down default to 1.
    /// </summary>
    public float mTrailColorBlue = 0.0f;

    /// <summary>
    /// Stored as integers, read with AsInt and defaulting to 0; Serialize keeps whatever number the
    /// tag holds.
    /// </summary>
    public int mKeyDotVisible = 0;
    public int mConstraintAreaVisible = 0;
    public int mRandomImageName = 0;

	/// <summary>
	/// String settings default to empty and take the child's value through ToString when their tag
	/// is present.
	/// </summary>
	public string mImageTextureName = string.Empty;

	/// <summary>
	/// Read with AsInt; defaults to 1 when the tag is absent.
	/// </summary>
	public int mAdditionalDotPerLine = 1;

	public float mTrailColorRed = 1.0f;
	public float mTrailColorGreen = 1.0f;
	public string mTrailShaderName = string.Empty;
	public float mConstraintLineWidth = 0.08f;

	/// <summary>
	/// The pattern line defaults to width 0.05 with all three color channels at 1.
	/// </summary>
	public float mPatternLineWidth = 0.05f;
	public float mPatternLineColorRed = 1.0f;
	public float mPatternLineColorGreen = 1.0f;
	public float mPatternLineColorBlue = 1.0f;
	public string mPatternLineShaderName = string.Empty;

	public string mStartDotShaderName = string.Empty;

	/// <summary>
	/// The background asset name and its animation name come from separate tags, so either can be
	/// set without the other.
	/// </summary>
	public string mBgAssetName = string.Empty;
	public string mBgAssetAnimationName = string.Empty;


	public MgConnectTheDotsConfiguration() {
		
	}
	
	/// <summary>
	/// A null node leaves every field untouched, including the base class settings. The loop checks
	/// children in order, so if a tag occurs twice, the later child's value wins.
	/// </summary>
	public override void Serialize( TreeNode pConfigNode ) {
		
		if( pConfigNode != null ) {
			base.Serialize( pConfigNode );
			foreach ( TreeNode child in pConfigNode.children ) {
				
				// Both sides are lowercased before comparing, so a child tagged "dotsizex" with
				// value 2.5 still reaches the DotSizeX branch and sets mDotSizeX to 2.5.
				if ( child.tag.ToLower() == "CenterOffsetMinX".ToLower() ) {
					
					mCenterOffsetMinX = child.AsInt();
					
				}
				else if ( child.tag.ToLower() == "CenterOffsetMaxX".ToLower()) {
					
					mCenterOffsetMaxX = child.AsInt();
					
				}
				else if ( child.tag.ToLower() == "CenterOffsetMinY".ToLower()) {
					
					mCenterOffsetMinY = child.AsInt();
					
				}
				else if ( child.tag.ToLower() == "CenterOffsetMaxY".ToLower()) {
					
					mCenterOffsetMaxY = child.AsInt();
					
				}
				else if ( child.tag.ToLower() == "DotSizeX".ToLower() ) {
					
					mDotSizeX = child.AsFloat();
					
				}
				else if ( child.tag.ToLower() == "DotSizeY".ToLower() ) {
					
					mDotSizeY = child.AsFloat();
					
				}
				else if ( child.tag.ToLower() == "DotSizeZ".ToLower() ) {
					
					mDotSizeZ = child.AsFloat();
					
				}
				else if ( child.tag.ToLower() == "ImageTextureName".ToLower() ) {
					
					// Text settings are stored as the node value's ToString result, with no
					// trimming or validation.
					mImageTextureName = child.value.ToString();
					
				}
				else if ( child.tag.ToLower() == "TrailColorRed".ToLower() ) {
					
					mTrailColorRed = child.AsFloat();
					
				}
				else if ( child.tag.ToLower() == "TrailColorGreen".ToLower() ) {
					
					mTrailColorGreen = child.AsFloat();
					
				}
				else if ( child.tag.ToLower() == "TrailColorBlue".ToLower() ) {
					
					mTrailColorBlue = child.AsFloat();
					
				}
				else if ( child.tag.ToLower() == "KeyDotVisible".ToLower()) {
						
					mKeyDotVisible = child.AsInt();
						
				}
				else if ( child.tag.ToLower() == "ConstraintAreaVisible".ToLower()) {
						
					mConstraintAreaVisible = child.AsInt();
						
				}
				else if ( child.tag.ToLower() == "AdditionalDotPerLine".ToLower()) {
					
					mAdditionalDotPerLine = child.AsInt();
					
				}
				else if ( child.tag.ToLower() == "PatternLineWidth".ToLower()) {
					
					mPatternLineWidth = child.AsFloat();
					
				}
				else if ( child.tag.ToLower() == "PatternLineColorRed".ToLower()) {
					
					mPatternLineColorRed = child.AsFloat();
					
				}
				else if ( child.tag.ToLower() == "PatternLineColorGreen".ToLower()) {
						
					mPatternLineColorGreen = child.AsFloat();
						
				}
				else if ( child.tag.ToLower() == "PatternLineColorBlue".ToLower()) {
						
					mPatternLineColorBlue = child.AsFloat();
						
				}
				else if ( child.tag.ToLower() == "TrailShaderName".ToLower()) {
						
					mTrailShaderName = child.value.ToString();
						
				}
				else if ( child.tag.ToLower() == "PatternLineShaderName".ToLower()) {
						
					mPatternLineShaderName = child.value.ToString();
						
				}
				else if ( child.tag.ToLower() == "ConstraintLineWidth".ToLower()) {
					
					mConstraintLineWidth = child.AsFloat();
					
				}
				else if ( child.tag.ToLower() == "StartDotShaderName".ToLower()) {
					
					mStartDotShaderName = child.value.ToString();
					
				}
				else if ( child.tag.ToLower() == "RandomImageName".ToLower()) {
					
					mRandomImageName = child.AsInt();
					
				}
				else if ( child.tag.ToLower() == "BgAssetName".ToLower()) {
					
					mBgAssetName = child.value.ToString();
					
				}
				else if ( child.tag.ToLower() == "BgAssetAnimationName".ToLower()) {
					
					mBgAssetAnimationName = child.value.ToString();
					
				}
			}
		}
	}
}
