/*
 * During the render pass, sets the horizontal alignment of the node being rendered from p1. Other
 * passes ignore the instruction, and p2 is never read.
 */
using System;
using InstructionBase = com.prirevia.mobile.vm.InstructionBase;
using VM = com.prirevia.mobile.vm.VM;
using RenderState = com.prirevia.mobile.vm.render.RenderState;
using State = com.prirevia.mobile.vm.render.State;
namespace com.prirevia.mobile.vm.instruction
{
	
	public class INTextAlign:INBase
	{
		private static System.Type CLASS = typeof(INTextAlign);
		
		public INTextAlign():base(InstructionBase.INSTRUCTION_TEXTALIGN, "TextAlign")
		{
		}
		
		public override void  execute(State state, int p1, int p2)
		{
			switch (state.exec)
			{
				
				case State.EXEC_RENDER: 
					RenderState rstate = (RenderState) state;
					switch (p1)
					{
						
						case State.ALIGN_LEFT: 
						case State.ALIGN_CENTER: 
						case State.ALIGN_RIGHT: 
							rstate.CurrentNode.HorizontalAlign = p1;

                            break;
						
						// Any p1 other than the three ALIGN constants is logged as a warning when
						// WARN logging is on. The node's current alignment is left untouched.
						default: 
							if (VM.wouldLog(CLASS, VM.WARN))
							{
								VM.log(CLASS, VM.WARN, "invalid text alignment: " + p1);
							}
							return ;
						
					}
					break;
				
				default: 
					return ;
				
			}
		}
	}
}
