/*
 * Chooses the type (0 to 5) of each new jewel on a 6-by-5 board according to a selectable style.
 * AnalysisBoard snapshots the live board into type indices and per-type counts, and SetupElement
 * turns an element list into per-type weights. JewelType then picks a random, weighted or
 * neighbour-aware type from those snapshots. Combo and Element need AnalysisBoard first, and
 * General needs SetupElement first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class JewelSpecialCreator : MonoBehaviour
{
	public enum UsingStlye
	{
		Combo,
		Element,
		Deadly,
		General,
		NoCombo,
		MoreHeal,
		None
	}
	private int[] ElementScope;
	private int[,] Board;
	private int[] ElementCount;
	/// <summary>
	/// Counts calls to ComboMagic and Generalfactor, so a Combo pick that falls back to
	/// Generalfactor adds two.
	/// </summary>
	private int counter;
	private int row=6;
	private int col=5;
	bool activeGeneral=true;
	UsingStlye currentType=UsingStlye.General;

	void Start () {
	
	}
	
	void Update () {
	
	}
	
	void OnDestroy(){
		MRelease.ClearAllObjectPoint( this );
	}
	
	public UsingStlye GetCurrentStyle(){
		return currentType;
	}
	
	public int GetCounter(){
		return counter;
	}
	
	public void ResetCounter(){
		counter=0;
	}
	
	public void SetUsingStyle(UsingStlye style){
		currentType=style;
	}
	
	/// <summary>
	/// Deadly draws 1 to 5, so type 0 never appears; NoCombo and the default branch draw 0 to 5
	/// uniformly.
	/// </summary>
	public int JewelType(int r,int c){
		int nextE=0;
		switch(currentType){
		case UsingStlye.Combo:
			nextE=ComboMagic(r,c);
			break;
		case UsingStlye.Deadly:
			nextE=UnityEngine.Random.Range(1,6);
			break;
		case UsingStlye.Element:
			nextE=Elementfactor();
			break;
		case UsingStlye.General:
			nextE=Generalfactor();
			break;
		case UsingStlye.NoCombo:
			nextE=UnityEngine.Random.Range(0,6);
			break;
		case UsingStlye.MoreHeal:
			// The index is drawn from 1 to 7, which skips entry 0 and leaves 0,0,1,2,3,4,5, so
			// type 0 comes up 2 times in 7.
			int[] idScope =new int[]{0,0,0,1,2,3,4,5};
			nextE=idScope[UnityEngine.Random.Range(1,idScope.Length)];
			break;
		default:
			nextE=UnityEngine.Random.Range(0,6);
			break;
		}
		return nextE;
	}
	
	/// <summary>
	/// Each neighbour starts at -2, becomes -1 off the board, and takes the cell's type when that
	/// cell holds a jewel. Equal left and right types win first, then equal top and bottom. Failing
	/// that, a random neighbour is used when at least two exist; otherwise the pick is weighted by
	/// count.
	/// </summary>
	private int ComboMagic(int r,int c){
		counter++;
		int nextE=UnityEngine.Random.Range(1,6);
		int left=-2,right=-2,top=-2,bun=-2;
		List<int> valid=new List<int>();
		
		if(r+1>=row){
			bun=-1;
		}
		if(r-1<0){
			top=-1;
		}
		if(c+1>=col){
			right=-1;
		}
		if(c-1<0){
			left=-1;
		}
		if(bun!=-1&&Board[r+1,c]!=-1){
			bun=Board[r+1,c];
			valid.Add(bun);
		}
		if(top!=-1&&Board[r-1,c]!=-1){
			top=Board[r-1,c];
			valid.Add(top);
		}
		if(right!=-1&&Board[r,c+1]!=-1){
			right=Board[r,c+1];
			valid.Add(right);
		}
		if(left!=-1&&Board[r,c-1]!=-1){
			left=Board[r,c-1];
			valid.Add(left);
		}
		
		
		if(left>=0&&left==right){
			nextE=left;
		}else if(top>=0&&top==bun){
			nextE=top;
		}else if(valid.Count>1){
			nextE=UnityEngine.Random.Range(0,valid.Count);
			nextE=valid[nextE];
		}else{
			nextE=Elementfactor();
		}
		// When more than four type-0 jewels are present, a type-0 pick is redrawn from the General
		// weights.
		if(ElementCount[0]>4 && nextE==0){
			nextE=Generalfactor();
		}
		
		
		// The first type with fewer than two jewels overrides every choice above, and its count is
		// raised. Repeated calls after one analysis therefore fill types in index order up to two
		// each.
		for(int i=0;i<6;i++){
			if(ElementCount[i]<2){
				nextE=i;
				ElementCount[i]++;
				break;
			}
		}
		return nextE;
	}
	
	/// <summary>
	/// Each type is listed as often as SetupElement counted it; elements [2,2,5] give type 2 a
	/// 2-in-3 chance. Once any element appears more than twice, the draw is uniform over 0 to 5.
	/// </summary>
	private int Generalfactor(){
		counter++;
		int nextE=0;
		List<int> EList=new List<int>();
		for(int i=0;i<6;i++){
			for(int j=0;j<ElementScope[i];j++){
				EList.Add(i);
			}
		}
		
		if(activeGeneral){
			nextE=EList[UnityEngine.Random.Range(0,EList.Count)];
		}else
			nextE=UnityEngine.Random.Range(0,6);
		return nextE;
	}
	
	/// <summary>
	/// Weights each type by its count from AnalysisBoard plus Combo's raises; an empty board yields
	/// 0.
	/// </summary>
	private int Elementfactor(){
		int nextE=0;
		List<int> EList=new List<int>();
		for(int i=0;i<6;i++){
			for(int j=0;j<ElementCount[i];j++){
				EList.Add(i);
			}
		}
		if(EList.Count==0){
			return 0;
		}
		nextE=EList[UnityEngine.Random.Range(0,EList.Count)];
		return nextE;
	}
	
	/// <summary>
	/// Empty cells are stored as -1, and each m_jewelType must be 0 to 5 because it indexes the six
	/// counters.
	/// </summary>
	public void AnalysisBoard(GameObject[,] board){
		Board=new int[row,col];
		ElementCount=new int[6];
		for(int i=0;i<row;i++){
			for(int j=0;j<col;j++){
				Board[i,j]=-1;
				if(board[i,j]!=null){
					Board[i,j]=board[i,j].GetComponent<Jewel>().m_jewelType;
					ElementCount[(int)Board[i,j]]++;
				}
			}
		}
	}
	
	public void SetupElement(List<Element> ele){
		ElementScope= new int[6];
		for(int i=0;i<ele.Count;i++){
			int index=(int)ele[i];
			ElementScope[index]++;
			if(ElementScope[index]>2){
				activeGeneral=false;
			}
		}
	}
}
